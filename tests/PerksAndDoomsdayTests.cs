/*
 * Drives a scripted game session through perks bought with cash, the doomsday reset and mutant
 * perks bought with mutants. Each test opens a GameSession, plays the intro, then issues text
 * commands such as "send", "wait", "show" and "quit" through Run, and reads the resulting state
 * from the singleton managers. Static helpers wrap command sequences that repeat. A "quit"
 * followed by Start reloads from the stored save, so any assertion made after that pair checks
 * what was persisted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriLor.Core.Storage;
using MiniJsonEL;
using Xunit;

public class PerksAndDoomsdayTests
{
    /// <summary>
    /// Reads Instance on every access instead of keeping it, so after a quit and Start the tests
    /// see the controller of the current run.
    /// </summary>
    static ClickerGameController Game
    {
        get { return ClickerGameController.Instance; }
    }

    /// <summary>
    /// Finds a room controller by its scene name, for example Room(2) finds "Room2".
    /// </summary>
    static LevelupObjectController Room(int number)
    {
        return GameSession.Find<LevelupObjectController>("Room" + number);
    }

    /// <summary>
    /// A room is bought in three steps: a one-second wait, a click on its unpurchased buy button,
    /// then the unlock event sent by hand to the cloned unlock effect.
    /// </summary>
    static void BuyRoom(GameSession game, int number)
    {
        game.Run("wait 1", "send Room" + number + "/Unpurchased/BuyButton OnPointerClick",
            "send Room" + number + "/EffectLocator/UnlockEffectTemplate(Clone)/Effect OnUnlockEvent");
    }

    /// <summary>
    /// Reads through the tutorials the cash has started, so that the next one can start.
    /// </summary>
    static void CloseTutorials(GameSession game)
    {
        // Capped at ten presses so a tutorial that never closes cannot loop forever; it stops as
        // soon as no tutorial is current.
        for (int i = 0; i < 10 && TutorialManager.Instance.CurrentTutorial != null; i++)
        {
            game.Run("send ContinueButton OnPointerClick", "wait 1");
        }
    }

    /// <summary>
    /// The tests read 0 here when no perk covers the topic and type.
    /// </summary>
    static double Multiplier(ClickerConstants.TopicType topic, ClickerConstants.UpgradeType type)
    {
        return LevelUpObjectManager.Instance.GetMultiplierForTypes(topic, type);
    }

    [Fact]
    public void PerksReachTheirRoomsLeaveTheListAndSurviveARestart()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            // UnlockAll makes the perks screen reachable, and the first PerksButton click opens
            // it.
            game.Run("send Debug UnlockAll", "send PerksButton OnPointerClick", "wait 1");

            // A perk above the 4 cash: nothing is bought.
            game.Run("send Perk0/BuyButton OnPointerClick", "wait 1");
            // Cash is still the starting 4, the slot profit multiplier is still 0, and the perk
            // stays in the list.
            Assert.Equal(4, Game.CurrentCashTotal);
            Assert.Equal(0, Multiplier(ClickerConstants.TopicType.Slots, ClickerConstants.UpgradeType.Profit));
            Assert.Contains("Loaded Reels", game.Run("show Upgrades"));

            // The second PerksButton click closes the screen opened above before the rooms are
            // bought.
            game.Run("send PerksButton OnPointerClick", "wait 1");
            Game.AddCash(300);
            BuyRoom(game, 0);
            BuyRoom(game, 1);
            BuyRoom(game, 2);
            // The 200000 added here pays for the three perks bought below, and the baselines are
            // read after it.
            Game.AddCash(200000);
            double slots = Room(0).ValuePerSecond;
            double pachinko = Room(1).ValuePerSecond;
            double poker = Room(2).CurrentCount;
            // Subtracting LifeTimeEarnings removes the income earned during the waits, so this
            // difference changes only with spending.
            double cash = Game.CurrentCashLerpTotal - Game.LifeTimeEarnings;

            game.Run("send PerksButton OnPointerClick", "wait 1");
            // The bought perk's cell slides away for a third of a second, the list's layout held meanwhile.
            var layout = UpgradesManager.Instance.listController.GetComponent<UnityEngine.UI.VerticalLayoutGroup>();
            // Reading at 0.25 s falls inside the third of a second the slide takes; 0.75 s later
            // it has ended and the layout runs again.
            game.Run("send Perk0/BuyButton OnPointerClick", "wait 0.25");
            Assert.False(layout.enabled);
            game.Run("wait 0.75");
            Assert.True(layout.enabled);
            // A bought perk leaves the list, so Perk0 is always the cheapest one left; these two
            // clicks buy Greased Pins and then Extra Tables.
            for (int i = 1; i < 3; i++)
            {
                game.Run("send Perk0/BuyButton OnPointerClick", "wait 1");
            }
            // Loaded Reels 50, Greased Pins 300, Extra Tables 1000.
            Assert.Equal(cash - 1350, Game.CurrentCashLerpTotal - Game.LifeTimeEarnings, 6);
            // The slot and pachinko rates double, and the poker count gains ten.
            Assert.Equal(2 * slots, Room(0).ValuePerSecond, 6);
            Assert.Equal(2 * pachinko, Room(1).ValuePerSecond, 6);
            Assert.Equal(poker + 10, Room(2).CurrentCount);
            string list = game.Run("show Upgrades");
            Assert.DoesNotContain("Loaded Reels", list);
            Assert.Contains("House Edge", list);

            // Three more Perk0 clicks buy the rest of the list, after which it shows its AllBought
            // entry.
            for (int i = 0; i < 3; i++)
            {
                game.Run("send Perk0/BuyButton OnPointerClick", "wait 1");
            }
            Assert.Contains("AllBought", game.Run("show Upgrades"));

            // Quitting saves the run, and Start rebuilds every manager from that save.
            game.Run("quit");
            game.Start();
            // Loaded Reels and House Edge; Greased Pins and Fast Dealers; Extra Tables and Expansion.
            Assert.Equal(200, Multiplier(ClickerConstants.TopicType.Slots, ClickerConstants.UpgradeType.Profit));
            Assert.Equal(4, Multiplier(ClickerConstants.TopicType.Pachinko, ClickerConstants.UpgradeType.Speed));
            Assert.Equal(15, Multiplier(ClickerConstants.TopicType.Poker, ClickerConstants.UpgradeType.Game));
            // The reopened list still shows AllBought, so the purchased state of the cash perks is
            // restored.
            Assert.Contains("AllBought", game.Run("send PerksButton OnPointerClick", "wait 1", "show Upgrades"));
        }
    }

    [Fact]
    public void DoomsdayAwardsMutantsAndResetsTheRun()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            game.Run("send Debug UnlockAll");
            // 3e6 cash covers rooms 0 and 1, the second venue and room 3.
            Game.AddCash(3e6);
            BuyRoom(game, 0);
            BuyRoom(game, 1);
            // Room 3 sits in the second venue, so the venue has to be bought before that room.
            game.Run("send Venue1/Casino/ForSale/BuyButton OnPointerClick", "wait 1");
            BuyRoom(game, 3);
            // One perk is bought first so that the reset can be seen to clear it; the doomsday
            // screen is then opened.
            game.Run("send PerksButton OnPointerClick", "wait 1", "send Perk0/BuyButton OnPointerClick", "wait 1",
                "send PerksButton OnPointerClick", "send DoomsdayButton OnPointerClick", "wait 1");

            InvestorManager investors = InvestorManager.Instance;
            double gained = investors.InvestorsGainedOnRestart;
            // 150 x the square root of the lifetime earnings in units of 10^13, plus a human a room.
            Assert.Equal(150 * Math.Sqrt(Game.LifeTimeEarnings / 1e13) + 3, gained, 2);
            // The two RedButton presses are followed by each event of the doomsday sequence, sent
            // by hand one after another.
            game.Run("send RedButton OnPointerClick", "send RedButton OnPointerClick",
                "send Investors OnDoomsdayApocalypseStart", "wait 1",
                "send Investors SwapEnvironments", "send Investors OnDoomsdayAnimationComplete",
                "send Investors OnButtonSequenceComplete", "send Investors OnMutantsApplied", "wait 1");

            // The humans gained become the mutant total.
            Assert.Equal(gained, investors.CurrentInvestorTotal);
            Assert.Equal(1, Game.LifeTimeResets);
            // The run starts over with the starting 4 cash, no games unlocked, no multipliers and
            // no perks bought, and the second venue is for sale again.
            Assert.Equal(4, Game.CurrentCashTotal);
            Assert.Equal(0, LevelUpObjectManager.Instance.GamesUnlocked);
            Assert.Equal(0, Multiplier(ClickerConstants.TopicType.Slots, ClickerConstants.UpgradeType.Profit));
            Assert.DoesNotContain(UpgradesManager.Instance.listController.ListItems, perk => perk.IsPurchased);
            Assert.False(CasinoManager.Instance.casinoControllers[1].Casino.IsPurchased);

            // Each mutant adds the 2 % bonus to the profit.
            game.Run("send DoomsdayButton OnPointerClick");
            BuyRoom(game, 0);
            // The slot room pays 1 per second, raised by 2 % per mutant: 303 mutants give 1 + 6.06
            // = 7.06.
            Assert.Equal(1 + gained * 2 / 100, Room(0).ValuePerSecond, 6);

            // Pressing again with no humans to gain warns instead.
            CloseTutorials(game);
            game.Run("send DoomsdayButton OnPointerClick", "wait 1", "send RedButton OnPointerClick", "wait 1");
            Assert.True(TutorialManager.Instance.IsInProgress(Tutorial.TutorialType.NotEnoughHumans));
        }
    }

    [Fact]
    public void MutantPerksCostMutantsAndStayLockedBelowTheirLockedPrice()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            InvestorManager investors = InvestorManager.Instance;
            // Ten mutants are granted up front so the mutant perks can be paid for.
            investors.AddSharesBonus(10);
            game.Run("send Debug UnlockAll", "send DoomsdayButton OnPointerClick", "wait 1",
                "send MutantsButton OnPointerClick", "wait 1");

            // Mutant Pride, 2 mutants: one point more of profit per mutant.
            game.Run("send MutantPerk3/BuyButton OnPointerClick", "wait 1");
            // 10 minus the 2 paid leaves 8, and Bonus moves to 3.
            Assert.Equal(8, investors.CurrentInvestorTotal);
            Assert.Equal(3, investors.Bonus);

            // Mutant Luck, 1 mutant, reaches the slot machines.
            game.Run("send MutantPerk0/BuyButton OnPointerClick", "wait 1");
            // 8 minus 1 leaves 7, and the slot profit multiplier becomes 200.
            Assert.Equal(7, investors.CurrentInvestorTotal);
            Assert.Equal(200, Multiplier(ClickerConstants.TopicType.Slots, ClickerConstants.UpgradeType.Profit));

            // Card Sharks costs 2 but unlocks at 8 held; Mutant Crowds costs 8, above the 7 held.
            Assert.Equal("Investor_Poker_Game", GameSession.Find<DCInvestorObjectController>("MutantPerk1").ObjectId);
            Assert.Equal("Investor_All_Game", GameSession.Find<DCInvestorObjectController>("MutantPerk4").ObjectId);
            // Neither click buys anything, so the total stays at 7 and both multipliers stay 0.
            game.Run("send MutantPerk1/BuyButton OnPointerClick", "wait 1", "send MutantPerk4/BuyButton OnPointerClick", "wait 1");
            Assert.Equal(7, investors.CurrentInvestorTotal);
            Assert.Equal(0, Multiplier(ClickerConstants.TopicType.Poker, ClickerConstants.UpgradeType.Game));
            Assert.Equal(0, Multiplier(ClickerConstants.TopicType.All, ClickerConstants.UpgradeType.Game));

            // Each mutant perk is saved under its id: read back in another order, the same two are bought.
            game.Run("quit");
            // The save is read as JSON, and its InvestorUpgrades entries are written back in
            // reverse order.
            var state = (Dictionary<string, object>)Json.Deserialize((string)KeyValueStorage.GetValue("SavedState", string.Empty));
            var investorData = (Dictionary<string, object>)state["InvestorData"];
            var perks = (Dictionary<string, object>)investorData["InvestorUpgrades"];
            investorData["InvestorUpgrades"] = perks.Reverse().ToDictionary(perk => perk.Key, perk => perk.Value);
            KeyValueStorage.SetValue("SavedState", Json.Serialize(state));
            // Flushed so that the edited save is what Start reads.
            KeyValueStorage.Flush();
            game.Start();
            // The same two perks come back bought even though the saved order is reversed, so
            // loading goes by id and not by position.
            Assert.Equal(3, InvestorManager.Instance.Bonus);
            Assert.Equal(200, Multiplier(ClickerConstants.TopicType.Slots, ClickerConstants.UpgradeType.Profit));
            Assert.Equal(0, Multiplier(ClickerConstants.TopicType.Poker, ClickerConstants.UpgradeType.Game));
        }
    }
}
