using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
    [Fact]
    public void WelcomePageGreetsTheUserAndProceedsToTheLobby()
    {
        Verify();
        var page = SceneBuilder.Build<WelcomePage>();
        EngineHost.Frame();
        Assert.Equal("Hello rahul,", page.Name.text);
        Assert.Equal("Play and win every day.", page.message.text);
        page.proceed();
        Assert.Equal("LobiScene", Scene);
    }
}
