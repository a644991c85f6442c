using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesGameReadyWithStartingCash()
    {
        using (var game = new GameSession())
        {
            Assert.Equal(4, ClickerGameController.Instance.CurrentCashTotal);
            Assert.Contains("CashLabel \"4.00\"", game.Run("show HUD"));
        }
    }
}
