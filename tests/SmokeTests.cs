using Xunit;

public class SmokeTests : EngineTest
{
    [Fact]
    public void FirstLevelLoads()
    {
        PlayFirstLevel();
        Assert.Equal(Scenes.FirstLevel, GameController.gameController.currentLevelID);
        Assert.NotNull(GamePlayUIViewer.gamePlayUIViewer);
    }
}
