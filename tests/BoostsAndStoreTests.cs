/*
 * End-to-end tests of the boost wheel, the gold-priced boost shop, the paid gold store, sales and
 * catalogue updates. Each test drives a fresh GameSession with script lines: send a message to an
 * object, wait some seconds, show an object's text dump, or quit. The tests then check singleton
 * state or search the dump with Assert.Contains. Most tests play the intro first, then reach a
 * feature either through its tutorial steps or through the Debug commands that unlock everything
 * or add currency. InstantDownloader replaces the catalogue download so its result can be seen to
 * be loaded, run again and kept over a restart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Store;
using MelriLor.Store.IAP;
using Xunit;

public class BoostsAndStoreTests
{
    /// <summary>
    /// Read on every use rather than cached, so after a quit and Start it gives whichever
    /// controller is current then.
    /// </summary>
    static ClickerGameController Game
    {
        get { return ClickerGameController.Instance; }
    }

    /// <summary>
    /// Three rooms unlock the wheel; its tutorials are read through up to the first spin.
    /// </summary>
    static void UnlockWheel(GameSession game)
    {
        game.Run("send Debug AddCoins", "wait 1");
        // For i = 0, 1, 2 the paths become Room0/..., Room1/..., Room2/...; each room's purchase
        // is followed by the OnUnlockEvent of the effect cloned for that room.
        for (int i = 0; i < 3; i++)
        {
            game.Run("send Room" + i + "/Unpurchased/BuyButton OnPointerClick",
                "send Room" + i + "/EffectLocator/UnlockEffectTemplate(Clone)/Effect OnUnlockEvent", "wait 1");
        }
        // Callers rely on this ending with the wheel ready: WheelSpinSetsATimedBoost opens it next
        // and expects its first spin to be free.
        game.Run("send ContinueButton OnPointerClick", "wait 2", "send ContinueButton OnPointerClick", "wait 2");
    }

    [Fact]
    public void WheelSpinSetsATimedBoost()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            UnlockWheel(game);
            // Seven seconds pass after the spin before the boost is read, so the result is checked
            // only once the spin has had time to finish.
            game.Run("send WheelButton OnPointerClick", "wait 2", "send ContinueButton OnPointerClick", "wait 1",
                "send SpinButton OnPointerClick", "wait 7");

            // The first spin is free and lands on 4x for AD_BOOST_EXPIRATION_MIN (120) minutes.
            AdBoostManager boost = AdBoostManager.Instance;
            DateTime stamp = boost.EndingStamp;
            Assert.Equal(4, boost.CurrentMultiplier);
            // The range allows for the time since the spin: a boost of 120 minutes reads just
            // under 120 by now, for example 119.9. The HUD then shows 1h 59m, not 2h 0m.
            Assert.InRange((stamp - DateTime.Now).TotalMinutes, 119, 120);
            Assert.Contains("TimeLeft \"1h 59m\"", game.Run("show HUD/Boost"));

            // No spin left: the spin button is hidden and a tap on it spins nothing.
            game.Run("send SpinButton OnPointerClick", "wait 7");
            // The stamp is unchanged from its earlier copy, which shows the second tap added no
            // time.
            Assert.Equal(stamp, boost.EndingStamp);

            // After the notifications tutorial the wheel asks for the permissions; an ad awards a spin.
            game.Run("send ContinueButton OnPointerClick", "wait 2", "send WheelButton OnPointerClick", "wait 1");
            Assert.Contains("PermissionsDialog", game.Run("show Popups/Permissions"));
            game.Run("send AllowButton OnPointerClick", "wait 1", "send WatchAdButton OnPointerClick", "wait 1",
                "send SpinButton OnPointerClick", "wait 7");
            // A later stamp shows the ad-paid spin set a new boost; unlike the free spin, it may
            // land on any multiplier from 2 to 4.
            Assert.True(boost.EndingStamp > stamp);
            Assert.InRange(boost.CurrentMultiplier, 2, 4);
        }
    }

    [Fact]
    public void WheelBoostEndsInPlayAndWhileClosed()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            // UnlockAll skips the room and tutorial steps that UnlockWheel goes through, and the
            // free first spin still gives 4x.
            game.Run("send Debug UnlockAll", "send WheelButton OnPointerClick", "wait 1", "send SpinButton OnPointerClick", "wait 7");
            Assert.Equal(4, AdBoostManager.Instance.CurrentMultiplier);

            // The boost's time runs out while the game is closed: the next start finds it over.
            AdBoostManager.Instance.EndingStamp = DateTime.Now.AddMinutes(-1);
            // The stamp is put a minute in the past before quitting, so the boost has already
            // ended when Start brings the game back.
            game.Run("quit");
            game.Start();
            Assert.Equal(1, AdBoostManager.Instance.CurrentMultiplier);
            // CurrentMultiplier is back to 1, while PreviousMultiplier still holds the 4 that ran
            // out.
            Assert.Equal(4, AdBoostManager.Instance.PreviousMultiplier);

            // A boost whose time runs out in play goes back to 1x.
            game.Run("send Debug UnlockAll", "send WheelButton OnPointerClick", "wait 1", "send WatchAdButton OnPointerClick",
                "wait 1", "send SpinButton OnPointerClick", "wait 7");
            // The free spin was used before the restart, so this spin is paid for with an ad; any
            // multiplier above 1 is accepted.
            Assert.True(AdBoostManager.Instance.CurrentMultiplier > 1);
            AdBoostManager.Instance.EndingStamp = DateTime.Now.AddSeconds(-1);
            // With the stamp one second in the past, a single one-second wait is expected to be
            // enough for the running game to end the boost and mark the HUD Inactive.
            game.Run("wait 1");
            Assert.Equal(1, AdBoostManager.Instance.CurrentMultiplier);
            Assert.Contains("Inactive", game.Run("show HUD/Boost"));
        }
    }

    [Fact]
    public void GoldShopSpendsGoldOnBoosts()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            game.Run("send Room0 OnPurchaseCell", "send Room0/EffectLocator/UnlockEffectTemplate(Clone)/Effect OnUnlockEvent");
            Game.AddCash(1e13, false);
            game.Run("send Debug UnlockAll", "send ShopButton OnPointerClick", "wait 1");

            // Too little gold: nothing is bought and the shop switches to the gold store tab.
            game.Run("send CoinCloner/BuyButton OnPointerClick", "wait 1");
            // Gold starts at 0, so the CoinCloner tap buys nothing and the multiplier stays 1.
            Assert.Equal(0, Game.CurrentGoldTotal);
            Assert.Equal(1, ShopManager.Instance.ShopMultiplier);
            Assert.Contains("GoldTab [on]", game.Run("show Popups/Shop/Tabs"));

            game.Run("send BoostTab OnPointerClick", "send Debug AddGold", "wait 1");
            game.Run("send CoinCloner/BuyButton OnPointerClick", "wait 1");
            // With the gold from Debug AddGold, CoinCloner raises the shop multiplier from 1 to 3.
            Assert.Equal(3, ShopManager.Instance.ShopMultiplier);
            // The investors a restart would give are read before MultiMutants is bought;
            // afterwards the current investor total equals exactly that figure.
            double humans = InvestorManager.Instance.InvestorsGainedOnRestart;
            Assert.True(humans > 0);
            game.Run("send MultiMutants/BuyButton OnPointerClick", "wait 1");
            Assert.Equal(humans, InvestorManager.Instance.CurrentInvestorTotal);
            // DaySkip is expected to add one week's earnings: 7 * 24 * 3600 = 604800 seconds. The
            // WelcomeBack popup shows this as 168 hours 0 minutes.
            double cash = Game.CurrentCashTotal + Game.EarningsInTimePeriod(7 * 24 * 3600);
            game.Run("send DaySkip/BuyButton OnPointerClick");
            Assert.Equal(cash, Game.CurrentCashTotal);
            Assert.Contains("TimeAway \"168 hours 0 minutes\"", game.Run("show Popups/WelcomeBack"));
            game.Run("send WelcomeBack/CloseButton OnPointerClick", "send BoosterBooster/BuyButton OnPointerClick", "wait 1");
            // Buying BoosterBooster sets HasBought4xWheel, and the item then drops out of the
            // Boosts list.
            Assert.True(Game.HasBought4xWheel);

            // 1000 gold less 20 + 10 + 15 + 25; the HUD follows.
            Assert.Equal(930, Game.CurrentGoldTotal);
            Assert.Contains("GoldLabel \"930\"", game.Run("show HUD/Gold"));
            Assert.DoesNotContain("BoosterBooster", game.Run("show Popups/Shop/Boosts"));

            // The first spin on the 4x wheel lands on the zone that shows 4x.
            game.Run("send WheelButton OnPointerClick", "wait 1", "send SpinButton OnPointerClick", "wait 7");
            // The 4x label keeps its rich-text size tag, so the dump is matched with the tag
            // included.
            Assert.Contains("Multiplier \"4<size=30>x</size>\"", game.Run("show Popups/Wheel/Gauge/Segment2"));
            Assert.Equal(4, AdBoostManager.Instance.CurrentMultiplier);
        }
    }

    [Fact]
    public void GoldStoreSellsGoldOnlyWhenPaid()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            game.Run("send Debug UnlockAll", "send ShopButton OnPointerClick", "wait 1", "send GoldTab OnPointerClick", "wait 1");

            // Every product goes through the billing service; the first-time buyer gets double gold.
            Assert.All(StoreManager.Instance.Catalogue.Products, p => Assert.NotNull(p.PurchaseInformation));
            // 250 doubled is 500. The price text comes from the billing service, so only the Price
            // label is matched, not its value.
            string store = game.Run("show GoldStore/Products/TopProduct");
            Assert.Contains("RegularAmount \"250\"", store);
            Assert.Contains("SaleAmount \"500\"", store);
            Assert.Contains("Price \"", store);

            game.Run("send TopProduct/BuyButton OnPointerClick", "wait 1");
            // Without a paid answer the purchase fails: the error message shows and no gold is
            // added.
            Assert.Contains("The purchase could not be completed.", game.Run("show Popups/Message"));
            Assert.Equal(0, Game.CurrentGoldTotal);

            int finished = 0;
            // finished counts PurchaseFinished events. The handler is removed and the paid answer
            // switched back in finally, so a failing step cannot leave either set for later tests.
            Action<Transaction> onFinished = t => finished++;
            StoreManager.PurchaseFinished += onFinished;
            IAPManager.SetAnswerPaidForTests(true);
            try
            {
                // YesButton closes the error message, then the same product is bought again, this
                // time answered as paid.
                game.Run("send MessageDialog/YesButton OnPointerClick", "send TopProduct/BuyButton OnPointerClick", "wait 1");
            }
            finally
            {
                IAPManager.SetAnswerPaidForTests(false);
                StoreManager.PurchaseFinished -= onFinished;
            }
            Assert.Equal(500, Game.CurrentGoldTotal);
            Assert.Equal(1, finished);
            Assert.True(Game.HasBoughtGold);
            // Once gold has been bought, the store no longer shows the SalesBanner.
            Assert.DoesNotContain("SalesBanner", game.Run("show GoldStore"));
        }
    }

    [Fact]
    public void SalesChangeTheStoreUntilTheyEnd()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            ProductCatalogue catalogue = StoreManager.Instance.Catalogue;
            // Before any update the catalogue is in its Cached state and holds five products.
            Assert.Equal(ProductCatalogue.CatalogueState.Cached, catalogue.State);
            Assert.Equal(5, catalogue.Products.Count);

            game.Run("send Debug UnlockAll", "send ShopButton OnPointerClick", "wait 1", "send GoldTab OnPointerClick", "wait 1");
            // A one-day sale that covers gold_sack only.
            var sale = new SaleInformation { Name = "Sale50", Priority = 200, Expires = DateTime.UtcNow.AddDays(1) };
            sale.Data = new Dictionary<string, object> { { "Title", "Iap_hot_label" } };
            sale.ProductsIdentifiers.Add("gold_sack");
            StoreManager.Instance.EnableSale(sale);
            // 250 gold and half again, rounded up to tens.
            Assert.Contains("SaleAmount \"380\"", game.Run("show GoldStore/Products/TopProduct"));

            StoreManager.Instance.DisableSale(sale);
            // With the sale disabled, the first-buyer amount of 500 shows again.
            Assert.Contains("SaleAmount \"500\"", game.Run("show GoldStore/Products/TopProduct"));

            // A sale past its expiry is dropped at the next check, within a minute.
            StoreManager.Instance.EnableSale(sale);
            // The expiry is moved into the past only after EnableSale has accepted the sale, so
            // the running check, not EnableSale, must be what removes it.
            sale.Expires = DateTime.UtcNow.AddSeconds(-1);
            game.Run("wait 61");
            Assert.DoesNotContain(sale, StoreManager.Instance.ActiveSales);
            Assert.Contains("SaleAmount \"500\"", game.Run("show GoldStore/Products/TopProduct"));
        }
    }

    /// <summary>
    /// A download that finishes before its first yield.
    /// </summary>
    sealed class InstantDownloader : IProductCatalogueDownloader
    {
        /// <summary>
        /// Counts Download calls, so the test can see that a second UpdateCatalogue downloads
        /// again.
        /// </summary>
        public int Runs;

        public IEnumerator Download()
        {
            Runs++;
            // Loads the single product gold_hoard, with an Amount of 10000 and a GooglePlay id,
            // straight into the live catalogue before the first yield, so the download is complete
            // as soon as it starts.
            StoreManager.Instance.Catalogue.Load((Dictionary<string, object>)JSON.Deserialise(
                "{\"version\":1,\"products\":[{\"identifier\":\"gold_hoard\",\"name\":\"Iap_gold_hoard\",\"category\":\"Gold\"," +
                "\"description\":\"\",\"consumable\":true,\"purchaseInformation\":[{\"name\":\"Default\",\"GooglePlay\":\"gold_hoard\"}]," +
                "\"properties\":{\"Amount\":\"10000\"},\"defaultPurchasing\":\"Default\"}]}"));
            yield break;
        }
    }

    [Fact]
    public void CatalogueUpdatesRunAgainAndAreKeptForTheNextStart()
    {
        using (var game = new GameSession())
        {
            var downloader = new InstantDownloader();
            StoreManager.Instance.Catalogue.Downloader = downloader;
            StoreManager.Instance.UpdateCatalogue();
            StoreManager.Instance.UpdateCatalogue();
            // Two calls in a row both run the download; a finished download does not stop the next
            // one.
            Assert.Equal(2, downloader.Runs);
            // The state becomes Latest after a load, where a fresh start gives Cached.
            Assert.Equal(ProductCatalogue.CatalogueState.Latest, StoreManager.Instance.Catalogue.State);

            game.Run("quit");
            game.Start();
            // gold_hoard is still there after quit and Start, so the downloaded catalogue was
            // kept; GetRegularAmount gives the 10000 from its Amount.
            StoreProduct hoard = StoreManager.Instance.Catalogue["gold_hoard"];
            Assert.NotNull(hoard);
            Assert.Equal(10000, hoard.GetRegularAmount());
        }
    }
}
