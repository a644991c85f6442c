using Xunit;
using Xunit.Abstractions;

public class SaveSettingsLocalisationTests
{
    readonly ITestOutputHelper m_out;
    public SaveSettingsLocalisationTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void Scratch()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            ClickerGameController.Instance.AddCash(1e6);
            m_out.WriteLine(game.Run("send Room0/Unpurchased/BuyButton OnPointerClick", "wait 1", "send HUD/BuyMultiplier OnClick", "send HUD/BuyMultiplier OnClick", "show HUD/BuyMultiplier",
              "send Room0/Purchased/BuyMoreButton OnPointerClick", "wait 2", "show Room0"));
            var room = GameSession.Find<LevelupObjectController>("Room0");
            m_out.WriteLine("vps " + room.ValuePerSecond + " level " + room.CurrentGameLevel.level);
            m_out.WriteLine(game.Run("quit"));
            game.Start();
            room = GameSession.Find<LevelupObjectController>("Room0");
            m_out.WriteLine("vps " + room.ValuePerSecond + " level " + room.CurrentGameLevel.level);
            m_out.WriteLine(game.Run("show Room0", "show Popups/WelcomeBack"));
        }
    }
}
