// Shared set-up: a fresh engine, the stand-in game server and the persistent objects of the first scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for every test, so the constructor and Dispose bracket each one;
/// engine state sits in statics such as EngineHost and the stubs' recorded lists, which is why the
/// assembly attribute above keeps tests from running in parallel.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly GameServer Server;
    readonly string replies;

    protected GameTest()
    {
        EngineHost.Reset();
        // root climbs from the output folder to the first ancestor holding stubs, so replies.json
        // is read from the source tree; at the filesystem root GetDirectoryName yields null and
        // Path.Combine throws.
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
        replies = Path.Combine(root, "stubs", "Server", "replies.json");
        Server = new GameServer(replies);
        // The verification request sends this id as user_id, which the top bar test checks.
        SecurePlayerPrefs.SetString("USER_ID", "101");
        SceneBuilder.Build<PoolGameManager>();
        SceneBuilder.Build<WebRequestManager>(w => w.URL = Server.Url);
        SceneBuilder.Build<PopUpController>();
        SceneBuilder.Build<GameManager>();
        SceneBuilder.Build<UserActions>();
    }

    // The user verification reply, as the lobby asks for it.
    protected void Verify()
    {
        PoolGameManager.getInstance.RefreshGameServer();
        EngineHost.Settle();
    }

    // The sample verification reply with some text swapped: pairs of (from, to).
    protected void VerifyWith(params string[] swaps)
    {
        using var doc = JsonDocument.Parse(File.ReadAllText(replies));
        string s = doc.RootElement.GetProperty("USER_VERIFICATION").GetRawText();
        // Each from-text must occur in the reply, so a swap that no longer matches fails the test;
        // Replace changes every occurrence, and the swaps apply in order to the text as already
        // changed.
        for (int i = 0; i < swaps.Length; i += 2) { Assert.Contains(swaps[i], s); s = s.Replace(swaps[i], swaps[i + 1]); }
        Server.SetReply("USER_VERIFICATION", s);
        Verify();
    }

    protected static void Reopen(Component c) { c.gameObject.SetActive(false); c.gameObject.SetActive(true); }
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static string Popup => PopUpController.getInstance.message.text;
    /// <summary>
    /// The last form the server received with this TAG; Last throws when none was sent.
    /// </summary>
    protected Dictionary<string, string> Sent(string tag) => Server.Received.Last(f => f["TAG"] == tag);

    public void Dispose()
    {
        // Reset runs before the server is disposed.
        EngineHost.Reset();
        Server.Dispose();
    }
}
