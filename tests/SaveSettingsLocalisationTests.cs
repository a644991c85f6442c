using System;
using System.Collections.Generic;
using MelriLor.Core.Storage;
using MiniJsonEL;
using Xunit;

public class SaveSettingsLocalisationTests
{
    /// <summary>
    /// Moves the stored save (and the end of a boost in it) back in time, as if the game had been
    /// closed that long.
    /// </summary>
    static void AgeSave(double hoursAway, double boostEndedHoursAgo = 0)
    {
        var state = (Dictionary<string, object>)Json.Deserialize((string)KeyValueStorage.GetValue("SavedState", string.Empty));
        state["TimeStamp"] = DateTime.Now.AddHours(-hoursAway);
        if (boostEndedHoursAgo > 0)
        {
            ((Dictionary<string, object>)state["BoostData"])["EndStamp"] = DateTime.Now.AddHours(-boostEndedHoursAgo);
        }
        KeyValueStorage.SetValue("SavedState", Json.Serialize(state));
        KeyValueStorage.Flush();
    }

    static double OfflineEarnings(double seconds)
    {
        return LevelUpObjectManager.Instance.AmountEarned(seconds, true);
    }

    [Fact]
    public void QuitSavesAndTheNextStartRestoresAndWelcomesBack()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            var controller = ClickerGameController.Instance;
            controller.AddCash(100000);
            controller.AddGold(25);
            // 51 slot machines reach the level whose bonus doubles their profit.
            game.Run("send Room0/Unpurchased/BuyButton OnPointerClick", "wait 1", "send Room1/Unpurchased/BuyButton OnPointerClick", "wait 1",
                "send HUD/BuyMultiplier OnClick", "send HUD/BuyMultiplier OnClick", "send Room0/Purchased/BuyMoreButton OnPointerClick", "wait 2");
            double valuePerSecond = GameSession.Find<LevelupObjectController>("Room0").ValuePerSecond;
            game.Run("quit");
            double savedCash = controller.CurrentCashLerpTotal;
            AgeSave(1);

            game.Start();
            controller = ClickerGameController.Instance;
            var room0 = GameSession.Find<LevelupObjectController>("Room0");
            Assert.Equal(51, room0.CurrentCount);
            Assert.Equal(valuePerSecond, room0.ValuePerSecond);
            Assert.True(GameSession.Find<LevelupObjectController>("Room1").IsPurchased);
            Assert.Equal(25, controller.CurrentGoldTotal);
            Assert.True(TutorialManager.Instance.IsComplete(Tutorial.TutorialType.CauseDoomsday));

            double earned = controller.CurrentCashTotal - savedCash;
            Assert.InRange(earned, OfflineEarnings(3600), OfflineEarnings(3610));
            string popup = game.Run("show Popups/WelcomeBack");
            Assert.Contains("TimeAway \"1 hours 0 minutes\"", popup);
            Assert.Contains("Earnings \"+" + ClickerHelpers.PrettyPrintCash(earned) + "\"", popup);
        }
    }

    [Fact]
    public void WelcomeBackAddsTheBoostShareOnlyForTheAbsenceTheBoostRanIn()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            game.Run("send Room0/Unpurchased/BuyButton OnPointerClick", "wait 1");
            AdBoostManager.Instance.SetMultiplier(3);
            game.Run("quit");
            double savedCash = ClickerGameController.Instance.CurrentCashLerpTotal;
            // Away two hours; the 3x boost ran for the first half hour of them (a quarter).
            AgeSave(2, 1.5);

            game.Start();
            var controller = ClickerGameController.Instance;
            Assert.Equal(1, AdBoostManager.Instance.CurrentMultiplier);
            double earned = controller.CurrentCashTotal - savedCash;
            Assert.InRange(earned, OfflineEarnings(7200) * 1.49, OfflineEarnings(7200) * 1.51);

            // A later absence with no boost earns the plain amount.
            game.Run("send Popups/WelcomeBack/CloseButton OnPointerClick", "wait 1", "focus off");
            controller.LastTimeStamp = DateTime.Now.AddHours(-1);
            double before = controller.CurrentCashTotal;
            game.Run("focus on", "wait 1");
            Assert.InRange(controller.CurrentCashTotal - before, OfflineEarnings(3600), OfflineEarnings(3600) * 1.01);
        }
    }

    [Fact]
    public void ASaveWithMissingKeysKeepsTheDefaults()
    {
        using (var game = new GameSession())
        {
            game.Run("quit");
            KeyValueStorage.SetValue("SavedState", "{\"CurrentGoldTotal\": 7}");
            KeyValueStorage.Flush();

            game.Start();
            var controller = ClickerGameController.Instance;
            Assert.Equal(7, controller.CurrentGoldTotal);
            Assert.Equal(4, controller.CurrentCashTotal);
            Assert.False(GameSession.Find<LevelupObjectController>("Room0").IsPurchased);
            Assert.Equal(Tutorial.TutorialType.CauseDoomsday, TutorialManager.Instance.CurrentTutorial.Type);
            Assert.Contains("WelcomeBack (inactive)", game.Run("show Popups/WelcomeBack"));
        }
    }
}
