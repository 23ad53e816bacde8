using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheMainMenu()
    {
        GameRun.ToMainMenu();
        Assert.Empty(GameRun.Errors);
    }
}
