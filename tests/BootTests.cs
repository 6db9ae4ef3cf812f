using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void StartScreenShowsLevelBarAndFirstPalette()
    {
        string look = Look();

        Assert.Contains("screen SplashScreen", look);
        Assert.Contains("| 1 | 2", look);
        Assert.Contains("background #1B1B2F", look);
    }
}
