/*
 * End-to-end tests of the debug menu, the analytics counters, the room info popup and the
 * screenshot key. Each test runs in a fresh GameSession that plays the intro and then runs script
 * lines. Assertions read singleton state, UI text found by path, and the text dumps that show
 * returns. GameSession.Logged captures the log output of a run, so analytics and screenshot lines
 * can be matched. BuyRoom0 is the shared step list that buys the first room and fires its unlock
 * event.
 */
using System;
using System.IO;
using System.Linq;
using MelriLor.Notifications;
using MelriLor.TechArt;
using UnityEngine.UI;
using Xunit;

public class DebugAnalyticsToolsTests
{
    static readonly string[] BuyRoom0 =
    {
        "send Room0/Unpurchased/BuyButton OnPointerClick",
        "send Room0/EffectLocator/UnlockEffectTemplate(Clone)/Effect OnUnlockEvent", "wait 1",
    };

    [Fact]
    public void DebugMenuGrantsCurrencyAndResetAsksFirst()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            var controller = ClickerGameController.Instance;
            game.Run("send Debug OpenPopup", "wait 1",
                "send AddCoinsButton OnPointerClick", "send AddCoinsButton OnPointerClick",
                "send AddGoldButton OnPointerClick", "send AddMutantsButton OnPointerClick");
            // The sliders start at 1 x 10^3.
            Assert.Equal(2004, controller.CurrentCashTotal);
            // 2004 is the 4 coins the profile starts with, which a reset returns to, plus two
            // AddCoins taps of 1000; gold and mutants got one tap each.
            Assert.Equal(1000, controller.CurrentGoldTotal);
            Assert.Equal(1000, InvestorManager.Instance.CurrentInvestorTotal);

            // The first Reset tap only opens ResetConfirm. Cancel hides it again and leaves every
            // total as it was.
            game.Run("send ResetProfileButton OnPointerClick");
            Assert.Contains("ConfirmButton", game.Run("show ResetConfirm"));
            game.Run("send CancelButton OnPointerClick");
            Assert.Contains("ResetConfirm (inactive)", game.Run("show ResetConfirm"));
            Assert.Equal(2004, controller.CurrentCashTotal);
            Assert.Equal(1000, InvestorManager.Instance.CurrentInvestorTotal);

            // Confirming brings cash back to the starting 4 and zeroes gold and investors, and the
            // gold label follows.
            game.Run("send ResetProfileButton OnPointerClick", "send ConfirmButton OnPointerClick", "wait 1");
            Assert.Equal(4, controller.CurrentCashTotal);
            Assert.Equal(0, controller.CurrentGoldTotal);
            Assert.Equal(0, InvestorManager.Instance.CurrentInvestorTotal);
            Assert.Contains("GoldLabel \"0\"", game.Run("show Gold"));
        }
    }

    [Fact]
    public void DebugMenuCyclesLanguagesTutorialsBoostAndNotifications()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            // The two sheets, Localizations_en and Localizations_fr, in turn both ways.
            var localisation = LocalizationManager.Instance;
            string first = localisation.DefaultLocalization;
            game.Run("send Debug OpenPopup", "wait 1", "send NextLanguageButton OnPointerClick");
            string second = localisation.DefaultLocalization;
            // Sorting the two codes lets the check pass whichever language was the default.
            Assert.Equal(new[] { "en", "fr" }, new[] { first, second }.OrderBy(code => code));
            Assert.Contains("Our Code:\t" + second, GameSession.Find<Text>("Debug/Language").text);
            game.Run("send NextLanguageButton OnPointerClick");
            Assert.Equal(first, localisation.DefaultLocalization);
            // Two Previous taps step back through second to first, leaving the language as the
            // test found it.
            game.Run("send PreviousLanguageButton OnPointerClick");
            Assert.Equal(second, localisation.DefaultLocalization);
            game.Run("send PreviousLanguageButton OnPointerClick");

            var tutorials = TutorialManager.Instance;
            game.Run("send AdvanceNUFButton OnPointerClick", "wait 1");
            // AdvanceNUFButton puts the FirstRoom tutorial in progress.
            Assert.True(tutorials.IsInProgress(Tutorial.TutorialType.FirstRoom));

            Assert.False(tutorials.IsUnlocked(TutorialManager.Unlockable.Enviroments));
            game.Run("send UnlockAllButton OnPointerClick");
            // UnlockAll unlocks Enviroments, and the HUD then shows the VenueSelector.
            Assert.True(tutorials.IsUnlocked(TutorialManager.Unlockable.Enviroments));
            Assert.Contains("VenueSelector", game.Run("show HUD"));

            AdBoostManager.Instance.SetMultiplier(3);
            game.Run("send ResetMultiplierButton OnPointerClick");
            // A multiplier of 3 set directly is dropped back to 1 by the ResetMultiplier button.
            Assert.Equal(1, AdBoostManager.Instance.CurrentMultiplier);

            game.Run("send NotificationsButton OnPointerClick");
            var scheduled = LocalNotifications.Instance.Scheduled;
            // The button schedules two local notifications, with IDs 0 and 1, compared in sorted
            // order.
            Assert.Equal(new[] { 0, 1 }, scheduled.Select(n => n.ID).OrderBy(id => id));
        }
    }

    [Fact]
    public void AnalyticsReportsCountersAndKeepsThemAcrossARestart()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            // The captured log covers buying room 0 and one full minute of play.
            string log = GameSession.Logged(() => game.Run(BuyRoom0.Concat(new[] { "wait 60" }).ToArray()));
            Assert.Contains("Analytics: funnel.room | Progression=1", log);
            Assert.Contains("Analytics: ActiveMinute | ov:Active Minute #=1 |", log);
            // The report for active minute 1 carries the highest unlocked room, 1, and the one tap
            // made during that minute.
            Assert.Contains("| Max Unlocked Room=1 |", log);
            Assert.Contains("| Tap Count over last active minute=1 |", log);
            var analytics = ClickerAnalytics.Instance;
            // After minute 1 is reported, the counter stands at 2 and the tap count is reset to 0
            // for the new minute.
            Assert.Equal(2, analytics.ActiveMinute);
            Assert.Equal(0, analytics.TapsActiveMinute);

            // Losing focus and starting again counts a second session but keeps the active-minute
            // counter at 2; Instance is read again after Start.
            game.Run("focus off");
            game.Start();
            analytics = ClickerAnalytics.Instance;
            Assert.Equal(2, analytics.SessionCount);
            Assert.Equal(2, analytics.ActiveMinute);
        }
    }

    [Fact]
    public void RoomInfoShowsTheRoomsSpeedAndProfitWhilePressed()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            ClickerGameController.Instance.AddCash(100000, false);
            // Room0 to 11 (level 1), then the slots profit, all profit and all speed perks.
            game.Run(BuyRoom0);
            game.Run("send BuyMultiplier OnClick", "send Room0/Purchased/BuyMoreButton OnPointerClick", "wait 1",
                "send Upgrades OpenPopup", "wait 1", "send Perk4/BuyButton OnPointerClick", "wait 1",
                "send Perk3/BuyButton OnPointerClick", "wait 1", "send Perk0/BuyButton OnPointerClick", "wait 1",
                "send Upgrades ClosePopup", "wait 1");

            // Pressing Room0 opens its info popup, which the locator holds while the press lasts.
            game.Run("send Room0 OnPointerDown");
            var locator = GameSession.Find<RoomInfoPopupLocator>("Room0/InfoLocator");
            RoomInfoPopup popup = locator.Popup;
            Assert.Equal("Profit Speed 4x", popup.SpeedModifier.text);
            Assert.Equal("Room Output +200%", popup.ProfitMultiplier.text);
            game.Run("send Room1 OnPointerDown");
            // Room1 shows a different speed, 2x, so the popup figures are per room.
            Assert.Equal("Profit Speed 2x", GameSession.Find<RoomInfoPopupLocator>("Room1/InfoLocator").Popup.SpeedModifier.text);

            game.Run("send Room0 OnPointerUp");
            // Releasing clears the locator's Popup at once. The old popup, still held in popup,
            // plays its exit animation.
            Assert.Null(locator.Popup);
            Assert.True(popup.Animation.IsPlaying("forcetouch_box_exit"));
        }
    }

    [Fact]
    public void ScreenshotKeyWritesTheFileAndShowsTheHiddenObjectsAgain()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            var tool = GameSession.Find<ScreenshotTool>("ScreenshotTool");
            // Screenshots are written under the session's DataDir.
            Assert.StartsWith(game.DataDir, tool.ScreenshotDir);
            // One F key press and a 0.1-second wait take a single shot; the log line names the
            // screenshot directory.
            string log = GameSession.Logged(() => game.Run("key F", "wait 0.1"));
            Assert.Contains("[Screenshot] " + tool.ScreenshotDir, log);
            Assert.Single(Directory.GetFiles(tool.ScreenshotDir, "screenshot_*.png"));
            // The objects hidden for the shot are active again afterwards, and the HUD still shows
            // its CashLabel.
            Assert.All(tool.ObjectsToHide, hidden => Assert.True(hidden.activeSelf));
            Assert.Contains("CashLabel", game.Run("show HUD"));
        }
    }
}
