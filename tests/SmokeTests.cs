using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void MainMenuAtStart()
    {
        Launch();
        string screen = Show();
        Assert.Contains("scene: Game", screen);
        Assert.Contains("text: HUD/Gold = 30", screen);
        Assert.Contains("textmesh: Display = $:00,00", screen);
    }
}
