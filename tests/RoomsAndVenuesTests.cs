/*
 * Covers rooms and venues: idle income, the prices and levels of room purchases, buying and
 * browsing venues, the rate prompt's schedule, and how the escape and home keys handle popups.
 * Each test drives a GameSession with text commands and asserts on controller state and on "show"
 * dumps of the scene. BuyMore checks that the price on a room's button matches the cash a purchase
 * actually takes, and BuyingRoomsTakesTheShownPriceAndLevelsUp calls it at each quantity in turn.
 */
using System;
using System.IO;
using Xunit;

public class RoomsAndVenuesTests
{
    /// <summary>
    /// Reads Instance on every access, so the value always comes from the current run's controller.
    /// </summary>
    static ClickerGameController Game
    {
        get { return ClickerGameController.Instance; }
    }

    /// <summary>
    /// Buys Room0 by sending OnPurchaseCell straight to it instead of clicking, then sends the
    /// unlock event to the cloned unlock effect.
    /// </summary>
    static void BuyFirstRoom(GameSession game)
    {
        game.Run("send Room0 OnPurchaseCell", "send Room0/EffectLocator/UnlockEffectTemplate(Clone)/Effect OnUnlockEvent");
    }

    [Fact]
    public void IdleIncomePaysBoughtRoomsEachCycle()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            // With no room bought, five seconds add nothing to the starting 4 cash.
            game.Run("wait 5");
            Assert.Equal(4, Game.CurrentCashTotal);

            BuyFirstRoom(game);
            // The first room costs the whole 4, so cash starts at 0; ten one-second cycles bring
            // it to about 10, and the range allows for the cycle still running.
            game.Run("wait 10");
            // Slot machines pay 1 every 1 s cycle.
            Assert.InRange(Game.CurrentCashTotal, 9, 10);
        }
    }

    [Fact]
    public void BuyingRoomsTakesTheShownPriceAndLevelsUp()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            var room = GameSession.Find<LevelupObjectController>("Room0");

            // 4 cash is too little for Room1, so nothing changes.
            game.Run("send Room1 OnPurchaseCell");
            Assert.Equal(4, Game.CurrentCashTotal);
            Assert.False(GameSession.Find<LevelupObjectController>("Room1").IsPurchased);

            BuyFirstRoom(game);
            // The first room costs exactly the starting 4.
            Assert.Equal(0, Game.CurrentCashTotal);
            Assert.Equal(1, room.CurrentCount);

            game.Run("send Debug AddCoins", "send Debug AddCoins", "wait 1");
            // One more costs 4 x 1.07; ten more at the quantity 10 cost 4.28 x (1.07 + ... + 1.07^10).
            BuyMore(game, 0, "4.28");
            // Moves the quantity indicator from 0 to 1.
            game.Run("send HUD/BuyMultiplier OnClick");
            BuyMore(game, 1, "63.27");
            // 1 + 1 + 10 = 12 machines, which reaches level 1.
            Assert.Equal(12, room.CurrentCount);
            Assert.Equal(1, room.CurrentGameLevel.level);
            // Each purchase's effect brings the shown level on by one step.
            string effect = "send Room0/EffectLocator/BronzeUpgradeEffectTemplate(Clone)/Effect OnUpgradeEvent";
            // Two upgrade effects are sent, after which the star display shows Star0.
            game.Run(effect, effect, "wait 1");
            Assert.Contains("Star0", game.Run("show Room0/Purchased/Stars"));

            // The quantity moves to index 2, and one purchase there takes the count from 12 to 62,
            // which is level 3.
            game.Run("send HUD/BuyMultiplier OnClick", "send Debug AddCoins", "send Debug AddCoins", "wait 1");
            BuyMore(game, 2, "3,662.32");
            Assert.Equal(62, room.CurrentCount);
            Assert.Equal(3, room.CurrentGameLevel.level);
            // Three levels halve the 1 s cycle three times and silver doubles the profit:
            // 62 x 2 every 0.125 s, paid per second of game time.
            Assert.True(room.IsSuperSpeed());
            // 62 x 2 every 0.125 s is 124 x 8 = 992 per second.
            Assert.Equal(992, room.ValuePerSecond, 6);
            double before = Game.CurrentCashLerpTotal;
            game.Run("wait 3");
            // Three seconds should bring about 2976, and the bounds allow 0.2 s either way.
            Assert.InRange(Game.CurrentCashLerpTotal - before, 992 * 2.8, 992 * 3.2);
        }
    }

    /// <summary>
    /// Checks the quantity indicator and the price shown on the button, then buys and compares the
    /// cash taken with that price. Commas are removed and the invariant culture is used, so
    /// "3,662.32" parses as 3662.32.
    /// </summary>
    static void BuyMore(GameSession game, int multiplierIndex, string shownPrice)
    {
        Assert.Contains("Indicator" + multiplierIndex, game.Run("show HUD/BuyMultiplier"));
        Assert.Contains("Price \"" + shownPrice + "\"", game.Run("show Room0/Purchased/BuyMoreButton"));
        // Cash minus lifetime earnings leaves out the cycle pay that arrives along with the
        // purchase.
        double before = Game.CurrentCashLerpTotal - Game.LifeTimeEarnings;
        game.Run("send Room0 OnPurchaseMore");
        // A level reached ends the running cycle at once, and that pay comes in with the purchase.
        Assert.Equal(double.Parse(shownPrice.Replace(",", string.Empty), System.Globalization.CultureInfo.InvariantCulture), before - (Game.CurrentCashLerpTotal - Game.LifeTimeEarnings), 2);
    }

    [Fact]
    public void VenuesAreBoughtWithCashAndBrowsed()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            // With only 4 cash the venue purchase fails: after three seconds the second venue is
            // still for sale and the third is still locked.
            game.Run("send Debug UnlockAll", "send Venue1/Casino OnCasinoPurchase", "wait 3");
            Assert.Contains("ForSale", game.Run("show Venue1/Casino"));
            Assert.Contains("Locked", game.Run("show Venue2/Casino"));
            Assert.Equal(4, Game.CurrentCashTotal);

            game.Run("send Debug AddCoins", "wait 1");
            double before = Game.CurrentCashTotal;
            game.Run("send Venue1/Casino OnCasinoPurchase");
            // The second venue costs 1000.
            Assert.Equal(1000, before - Game.CurrentCashTotal);
            game.Run("wait 3");
            // Once bought, the venue shows Room3, and the next venue goes up for sale.
            Assert.Contains("Room3", game.Run("show Venue1/Casino"));
            Assert.Contains("ForSale", game.Run("show Venue2/Casino"));
            // The rate prompt follows the venue purchase.
            Assert.Contains("RateGameDialog", game.Run("show Popups/RateGame"));
            // The prompt is dismissed so that it does not cover the browsing below.
            game.Run("send RateGameDialog/LaterButton OnPointerClick", "wait 1");

            var venues = GameSession.Find<ItemScrollAnimation>("Venues");
            // ShiftRight moves the index from 0 to 1, a right swipe goes back to 0, and two left
            // swipes reach 2.
            game.Run("send HUD/VenueSelector ShiftRight", "wait 1");
            Assert.Equal(1, venues.CurrentIndex);
            Assert.Contains("Locator", game.Run("show Room3"));
            game.Run("swipe right", "wait 1");
            Assert.Equal(0, venues.CurrentIndex);
            game.Run("swipe left", "wait 1", "swipe left", "wait 1");
            Assert.Equal(2, venues.CurrentIndex);

            // A reset (the doomsday's) leaves the first venue alone on show; the next one shows as it
            // slides in.
            Game.ResetGameData();
            game.Run("wait 1", "send HUD/VenueSelector ShiftRight", "wait 0.1");
            Assert.True(venues.transform.GetChild(1).gameObject.activeSelf);
        }
    }

    [Fact]
    public void RatePromptShowsOnItsScheduleUntilRated()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            string shown = string.Empty;
            // At every opportunity where the dialog shows, its number is recorded and the dialog
            // is dismissed with Later, except at 39, where it is left open for the rate button
            // below.
            for (int opportunity = 1; opportunity <= 39; opportunity++)
            {
                game.Run("send RateGame ShowRateGame", "wait 1");
                if (game.Run("show Popups/RateGame").Contains("RateGameDialog"))
                {
                    shown += opportunity + " ";
                    if (opportunity < 39)
                    {
                        game.Run("send RateGameDialog/LaterButton OnPointerClick", "wait 1");
                    }
                }
            }
            // After each showing the next one waits 3, 5, 10, then 20 opportunities.
            Assert.Equal("1 4 9 19 39 ", shown);

            // Console output is captured, and PLAYER_ONLINE is set, so the rate button opens its
            // link and logs it; both are restored in finally for the tests that follow.
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            Environment.SetEnvironmentVariable("PLAYER_ONLINE", "1");
            try
            {
                game.Run("send RateGameDialog/RateButton OnPointerClick", "wait 1");
            }
            finally
            {
                Environment.SetEnvironmentVariable("PLAYER_ONLINE", null);
                Console.SetOut(console);
            }
            Assert.Contains("[OpenURL] http://links.example/rate/DC", log.ToString());
            // After the player rates, twenty more opportunities, as many as the longest gap, still
            // bring no dialog.
            for (int i = 0; i < 20; i++)
            {
                game.Run("send RateGame ShowRateGame");
            }
            Assert.DoesNotContain("RateGameDialog", game.Run("wait 1", "show Popups/RateGame"));
        }
    }

    [Fact]
    public void HomeAndBackKeyClosePopupsThenAskToQuit()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            game.Run("send Debug UnlockAll", "send HUD/SettingsButton OnPointerClick", "wait 1");
            Assert.Contains("Settings", game.Run("show Popups"));
            // Escape closes the open settings popup and does not ask to quit.
            game.Run("key Escape", "wait 1");
            Assert.DoesNotContain("Settings", game.Run("show Popups"));
            Assert.DoesNotContain("MessageDialog", game.Run("show Popups"));

            var scroll = GameSession.Find<SproingyScrollRect>("Venue0/Casino/Purchased/Scroll");
            // The room list is scrolled to the bottom so that Home can be seen to bring it back to
            // the top at 1.
            scroll.verticalNormalizedPosition = 0f;
            game.Run("send HUD/PerksButton OnPointerClick", "wait 1", "send HUD/HomeButton OnHomePressed", "wait 1");
            Assert.DoesNotContain("Upgrades", game.Run("show Popups"));
            Assert.Equal(1f, scroll.verticalNormalizedPosition);

            // With no popup open, Escape asks whether to quit, and Yes finishes the host.
            game.Run("key Escape", "wait 1");
            Assert.Contains("Quit the game", game.Run("show Popups/Message"), StringComparison.OrdinalIgnoreCase);
            game.Run("send Message/MessageDialog/YesButton OnPointerClick", "wait 1");
            Assert.True(Player.Host.Finished);
        }
    }
}
