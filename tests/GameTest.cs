// Shared set-up: a fresh engine, the stand-in game server and the persistent objects of the first scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly GameServer Server;

    protected GameTest()
    {
        EngineHost.Reset();
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
        Server = new GameServer(Path.Combine(root, "stubs", "Server", "replies.json"));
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

    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static string Popup => PopUpController.getInstance.message.text;
    protected Dictionary<string, string> Sent(string tag) => Server.Received.Last(f => f["TAG"] == tag);

    public void Dispose()
    {
        EngineHost.Reset();
        Server.Dispose();
    }
}
