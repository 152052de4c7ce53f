using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host part of starting the game: the first scene's persistent objects and lobby, built as
/// the scene would, against the stand-in game server; prints what the lobby shows.
/// </summary>
static class Program
{
    static void Main()
    {
        // The repo root is the folder holding stubs/ (the working folder of `dotnet run --project example`).
        string root = Directory.GetCurrentDirectory();
        while (!Directory.Exists(Path.Combine(root, "stubs")))
        {
            root = Path.GetDirectoryName(root) ?? throw new DirectoryNotFoundException("no stubs/ above the working folder");
        }
        StandIn.GameServer server = new StandIn.GameServer(Path.Combine(root, "stubs", "Server", "replies.json"));

        // What login leaves behind, then the persistent objects of the first scene.
        SecurePlayerPrefs.SetString("USER_ID", "101");
        SceneBuilder.Build<PoolGameManager>();
        SceneBuilder.Build<WebRequestManager>(w => w.URL = server.Url);
        SceneBuilder.Build<PopUpController>();
        SceneBuilder.Build<GameManager>();
        SceneBuilder.Build<UserActions>();
        SceneBuilder.Build<ConatctList>();

        // The lobby: TopBar asks the server to verify the user as soon as it is enabled.
        string verification = null;
        GameDelegate.onUserVerificationDone += (message, ok) => verification = (ok ? "OK: " : "failed: ") + message;
        TopBar top = SceneBuilder.Build<TopBar>();
        SceneBuilder.Build<BottomScript>();
        EngineHost.RunUntil(() => verification != null);
        EngineHost.Settle();

        WelcomePage welcome = SceneBuilder.Build<WelcomePage>();
        EngineHost.Frame();

        Console.WriteLine("Verification " + (verification ?? "got no reply"));
        Console.WriteLine("TopBar name:  " + top.Name.text);
        Console.WriteLine("TopBar coin:  " + top.Coin.text);
        Console.WriteLine("TopBar bonus: " + top.Bonus.text);
        Console.WriteLine("Welcome:      " + welcome.Name.text + " " + welcome.message.text);
        server.Dispose();
    }
}
