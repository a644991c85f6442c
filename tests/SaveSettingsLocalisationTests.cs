/*
 * Covers the save and what a later start restores: offline earnings, the welcome-back popup, the
 * ad boost, reminder notifications, the settings stats and audio toggles, the about buttons, the
 * progress reset, sounds and music, and localised texts and number formats. AgeSave edits the
 * stored save JSON between a quit and the next Start, so that a restart behaves as if the game had
 * been closed for some hours. Tests that change the process culture restore it in finally, so
 * later tests run under the culture they started with.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MelriLor.Core.Storage;
using MelriLor.Notifications;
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
        // Flushed so that Start reads the edited save.
        KeyValueStorage.Flush();
    }

    static double OfflineEarnings(double seconds)
    {
        // Gives what the current rooms earn in the given number of seconds; the offline gains are
        // checked against it.
        return LevelUpObjectManager.Instance.AmountEarned(seconds, true);
    }

    [Fact]
    public void QuitSavesAndTheNextStartRestoresAndWelcomesBack()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo uiCulture = CultureInfo.CurrentUICulture;
        // The first run saves under en-US, so the dates in the save are written in its format.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        try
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
                // Read after the quit, so it is the cash that was saved.
                double savedCash = controller.CurrentCashLerpTotal;
                AgeSave(1);

                // The next start runs under another machine language, which writes dates otherwise.
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
                // The restart loads the en-US save under fr-FR.
                game.Start();
                controller = ClickerGameController.Instance;
                var room0 = GameSession.Find<LevelupObjectController>("Room0");
                Assert.Equal(51, room0.CurrentCount);
                Assert.Equal(valuePerSecond, room0.ValuePerSecond);
                Assert.True(GameSession.Find<LevelupObjectController>("Room1").IsPurchased);
                Assert.Equal(25, controller.CurrentGoldTotal);
                Assert.True(TutorialManager.Instance.IsComplete(Tutorial.TutorialType.CauseDoomsday));

                double earned = controller.CurrentCashTotal - savedCash;
                // An hour away is 3600 s, and the upper bound allows up to ten more seconds for
                // the restart.
                Assert.InRange(earned, OfflineEarnings(3600), OfflineEarnings(3610));
                string popup = game.Run("show Popups/WelcomeBack");
                // The popup's text for the time away is in French, the language of this run.
                Assert.Contains("TimeAway \"1 heures 0 minutes\"", popup);
                Assert.Contains("Earnings \"+" + ClickerHelpers.PrettyPrintCash(earned) + "\"", popup);
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = uiCulture;
        }
    }

    [Fact]
    public void WelcomeBackAddsTheBoostShareOnlyForTheAbsenceTheBoostRanIn()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            game.Run("send Room0/Unpurchased/BuyButton OnPointerClick", "wait 1");
            // A 3x boost is set before the quit so that it goes into the save.
            AdBoostManager.Instance.SetMultiplier(3);
            game.Run("quit");
            double savedCash = ClickerGameController.Instance.CurrentCashLerpTotal;
            // Away two hours; the 3x boost ran for the first half hour of them (a quarter).
            AgeSave(2, 1.5);

            game.Start();
            var controller = ClickerGameController.Instance;
            // The boost has run out by the restart, so the multiplier is back to 1.
            Assert.Equal(1, AdBoostManager.Instance.CurrentMultiplier);
            double earned = controller.CurrentCashTotal - savedCash;
            // Half an hour at 3x plus 1.5 hours at 1x is 3 hours of plain earnings, which is 1.5
            // times the plain two hours.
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
            // The save holds only the gold total, so everything else loads with its default.
            KeyValueStorage.SetValue("SavedState", "{\"CurrentGoldTotal\": 7}");
            KeyValueStorage.Flush();

            game.Start();
            var controller = ClickerGameController.Instance;
            Assert.Equal(7, controller.CurrentGoldTotal);
            Assert.Contains("GoldLabel \"7\"", game.Run("show HUD/Gold"));
            Assert.Equal(4, controller.CurrentCashTotal);
            Assert.False(GameSession.Find<LevelupObjectController>("Room0").IsPurchased);
            Assert.Equal(Tutorial.TutorialType.CauseDoomsday, TutorialManager.Instance.CurrentTutorial.Type);
            // With no TimeStamp saved, the welcome-back popup stays inactive.
            Assert.Contains("WelcomeBack (inactive)", game.Run("show Popups/WelcomeBack"));
        }
    }

    [Fact]
    public void FocusLossSchedulesTheDailyReminderAndTheBoostReminderWhileABoostRuns()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            // Losing focus with no boost running schedules only the daily reminder, 32 to 34.5
            // hours after the start of today.
            game.Run("focus off");
            LocalNotification daily = Assert.Single(LocalNotifications.Instance.Scheduled);
            Assert.Equal("The bunker misses you", daily.Title);
            Assert.InRange(daily.ScheduledTime, DateTime.Today.AddHours(32), DateTime.Today.AddHours(34.5));

            // Spinning the wheel starts a boost; seven seconds let the spin finish before focus is
            // lost again.
            game.Run("focus on", "send Debug UnlockAll", "send WheelButton OnPointerClick", "wait 1", "send SpinButton OnPointerClick", "wait 7", "focus off");
            Assert.Equal(2, LocalNotifications.Instance.Scheduled.Count);
            LocalNotification boost = LocalNotifications.Instance.Scheduled.Single(n => n.ID == 1);
            Assert.Equal("Boost over", boost.Title);
            // The boost reminder has ID 1 and is due within a second of the boost's end.
            Assert.Equal(AdBoostManager.Instance.EndingStamp, boost.ScheduledTime, TimeSpan.FromSeconds(1));
            // The boost ends first, so it carries badge 1 and the daily reminder badge 2.
            Assert.Equal(1, boost.BadgeNumber);
            Assert.Equal(2, LocalNotifications.Instance.Scheduled.Single(n => n.ID == 0).BadgeNumber);
        }
    }

    [Fact]
    public void SettingsShowTheStatsAndTheAudioTogglesPersist()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            ClickerGameController.Instance.AddCash(1.5e9);
            string settings = game.Run("send SettingsButton OnPointerClick", "wait 1", "show Settings");
            // The lifetime earnings and the reset count appear in the same formats the helpers
            // produce.
            Assert.Contains("LifetimeEarnings \"" + ClickerHelpers.PrettyPrintDouble(ClickerGameController.Instance.LifeTimeEarnings) + "\"", settings);
            Assert.Contains("TotalResets \"" + ClickerGameController.Instance.LifeTimeResets + "\"", settings);

            // Twice gives the setting back.
            game.Run("send SoundToggle OnPointerClick", "send SoundToggle OnPointerClick");
            Assert.True(SoundManager.Instance.IsSoundEnabled());
            // Both toggles are switched off, and the quit saves that.
            game.Run("send SoundToggle OnPointerClick", "send MusicToggle OnPointerClick", "quit");

            game.Start();
            settings = game.Run("send SettingsButton OnPointerClick", "wait 1", "show Settings");
            Assert.Contains("SoundToggle [off]", settings);
            Assert.Contains("MusicToggle [off]", settings);
            Assert.False(SoundManager.Instance.IsSoundEnabled());
            Assert.False(MusicManager.Instance.IsMusicEnabled());
        }
    }

    [Fact]
    public void AboutButtonsOpenTheirLinksOrTheOfflineMessageSignInFailsAndResetWipesTheProgress()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            // Offline, the support button shows a message titled Offline.
            game.Run("send SettingsButton OnPointerClick", "wait 1", "send SupportButton OnPointerClick");
            Assert.Contains("Title \"Offline\"", game.Run("show Popups/Message"));

            // PLAYER_ONLINE makes the three buttons open their links; Logged captures what they
            // log, and the variable is cleared in finally.
            Environment.SetEnvironmentVariable("PLAYER_ONLINE", "1");
            try
            {
                string log = GameSession.Logged(() => game.Run("wait 1", "send RateButton OnPointerClick", "send SupportButton OnPointerClick", "send MoreGamesButton OnPointerClick"));
                Assert.Contains("[OpenURL] " + MelriLor.Core.Links.RateGame(), log);
                Assert.Contains("[OpenURL] " + MelriLor.Core.Links.CustomerSupport(), log);
                Assert.Contains(MelriLor.Core.Links.MoreGames(), log);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PLAYER_ONLINE", null);
            }

            // The sign-in button fails and shows its sign-in message.
            string message = game.Run("send GooglePlayButton OnPointerClick", "wait 1", "show Popups/Message");
            Assert.Contains("Title \"Sign In\"", message);
            Assert.Contains("Message \"Could not sign in to Game Center.\"", message);

            ClickerGameController.Instance.AddGold(10);
            // The reset brings cash back to the starting 4, gold to 0 and the room to unbought.
            game.Run("send Room0/Unpurchased/BuyButton OnPointerClick", "wait 1", "send ResetButton OnPointerClick", "wait 1");
            Assert.Equal(4, ClickerGameController.Instance.CurrentCashTotal);
            Assert.Equal(0, ClickerGameController.Instance.CurrentGoldTotal);
            Assert.False(GameSession.Find<LevelupObjectController>("Room0").IsPurchased);
        }
    }

    [Fact]
    public void SoundsAndMusicPlayOnTheirEventsAndNothingWhileOff()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            // Buying a room plays the upgrade sound.
            Assert.Contains("SoundManager (playing sfx_buyUpgrade)", game.Run("send Room0/Unpurchased/BuyButton OnPointerClick", "show SoundManager"));
            // A HUD button sounds as it opens its screen, which starts the main themes; each
            // one-second theme hands over to the next.
            Assert.Contains("(playing sfx_selection)", game.Run("send SettingsButton OnPointerClick", "show SoundManager"));
            string theme = game.Run("wait 0.5", "show MusicManager");
            Assert.Contains("MusicManager (playing music_main_", theme);
            string next = game.Run("wait 1", "show MusicManager");
            Assert.Contains("MusicManager (playing music_main_", next);
            // The third line of each dump differs, so the two readings a second apart name
            // different themes.
            Assert.NotEqual(theme.Split('\n')[2], next.Split('\n')[2]);

            game.Run("send SettingsButton OnPointerClick", "send Debug UnlockAll", "wait 1");
            // The doomsday screen plays its own music.
            Assert.Contains("MusicManager (playing music_button)", game.Run("send DoomsdayButton OnPointerClick", "wait 1", "show MusicManager"));
            // Closing the screen hands back to the main themes.
            Assert.Contains("MusicManager (playing music_main_", game.Run("send DoomsdayButton OnPointerClick", "wait 2", "show MusicManager"));
            Assert.Contains("MusicManager (playing music_wheel)", game.Run("send WheelButton OnPointerClick", "wait 1", "show MusicManager"));

            // While paused for device music, the dump shows MusicManager with no playing entry.
            Assert.Contains("MusicManager\n", game.Run("send MusicManager PauseMusicForDeviceMusic true", "show MusicManager").Replace("\r", string.Empty));
            // Music is resumed, both toggles are switched off in settings, and then opening the
            // shop plays neither a sound nor music.
            game.Run("send MusicManager PauseMusicForDeviceMusic false", "send WheelButton OnPointerClick", "send SettingsButton OnPointerClick", "wait 1",
                "send SoundToggle OnPointerClick", "send MusicToggle OnPointerClick", "send SettingsButton OnPointerClick", "wait 1");
            string quiet = game.Run("send ShopButton OnPointerClick", "show SoundManager", "show MusicManager");
            Assert.DoesNotContain("playing", quiet);
        }
    }

    [Fact]
    public void TextsComeFromTheSheetAndBigNumbersCarryTheirWords()
    {
        GameSession game = null;
        // The log is captured during startup, where any missing-key warnings would be written.
        string log = GameSession.Logged(() =>
        {
            game = new GameSession();
            game.PlayIntro();
        });
        // The using statement disposes the session that was built inside the lambda.
        using (game)
        {
            // The gold label's "0" is plain text, not a key.
            Assert.DoesNotContain("Missing localization key: 0", log);

            ClickerGameController.Instance.AddCash(1.5e9);
            Assert.Contains("Name \"The Lab\"", game.Run("show Venue1"));
            string hud = game.Run("wait 1", "show HUD");
            // 1.5e9 shows as "1.50" with the word "Billion".
            Assert.Contains("CashLabel \"1.50\"", hud);
            Assert.Contains("CashSuffix \"Billion\"", hud);
            // 3725 s is 1 h 2 min 5 s, and the time shows hours and minutes only.
            Assert.Equal("2.50 Qa", ClickerHelpers.PrettyPrintDouble(2.5e15, 2, true));
            Assert.Equal("1h 02m", ClickerHelpers.DoubleToTime(3725));
            // Only decimals that are all zeros are dropped.
            Assert.Equal("1,005", ClickerHelpers.PrettyPrintDoubleStripZeroes(1005));
            Assert.Equal("12.005", ClickerHelpers.PrettyPrintDoubleStripZeroes(12.005, 3));

            // A key missing from the sheet gives its default text.
            Assert.Equal("Default text", LocalizationManager.Instance.GetLocalizedText("Not_In_The_Sheet", "Default text"));
        }
    }

    [Fact]
    public void TheMachineLanguageSheetIsUsedAndEnglishWhenItHasNone()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo uiCulture = CultureInfo.CurrentUICulture;
        try
        {
            // Under fr-FR, the French sheet supplies the venue name.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            using (var game = new GameSession())
            {
                Assert.Contains("Name \"Le Labo\"", game.Run("show Venue1"));
            }
            // Under de-DE, which has no sheet, the English texts are used.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            using (var game = new GameSession())
            {
                Assert.Contains("Name \"The Lab\"", game.Run("show Venue1"));
                // The English numbers are read back as written, not with the machine's decimal comma.
                Assert.Equal("5.50 E+120", ClickerHelpers.PrettyPrintDouble(5.5e120, 2, true));
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = uiCulture;
        }
    }
}
