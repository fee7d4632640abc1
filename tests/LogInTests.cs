using System.Collections.Generic;
using Xunit;

public class LogInTests : GameTest
{
    [Fact]
    public void StartUpAsksTheServerAndIsReady()
    {
        StartLogIn();
        Assert.Equal("Auth Online", Get("StatusPanel.loginStatusText.text"));
        Assert.Equal("Game Online", Get("StatusPanel.gameStatusText.text"));
        Assert.Equal("Ready", Get("UserAuthentication.statusText.text"));
        Assert.Equal("True", Get("UserAuthentication.startButton.interactable"));
    }

    [Fact]
    public void StartUpWithTheServerStoppedShowsGameOffline()
    {
        System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + FreePort() + "/");
        StartLogIn();
        Assert.Equal("Game Offline", Get("StatusPanel.gameStatusText.text"));
    }
}
