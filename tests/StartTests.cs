using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SplashCountsTheSessionAndFadesToTheMainMenu()
    {
        Assert.Equal("PrileRexLogo", EngineLoop.CurrentScene);
        Assert.Equal(1, GlobalPlayerInfo.Instance.SessionCount);
        Do("wait 3.2");
        Assert.Equal("PrileRexLogo", EngineLoop.CurrentScene);
        Do("wait 0.5");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
        Restart();
        Do("key Space", "wait 2.6");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
        Assert.Equal(2, GlobalPlayerInfo.Instance.SessionCount);
    }
}
