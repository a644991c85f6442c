/*
 * Builds the main-screen HUD in code and returns its ClickerUIController, with every element made
 * as a child of one "HUD" node. Build creates the display pieces in turn: cash, gold, ad boost
 * readout, shop multiplier, buy quantity and venue arrows. It then calls MenuButton once for each
 * ButtonNames entry. Each menu button is a DCToggle whose change event runs, in order, the game
 * state trigger, the popup launcher and the click sound. The popup names handed to the launchers
 * are the names PopupBuilder registers with the PopupManager, so the two files must change
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The HUD over the main screen: cash and gold, the buy quantity, the menu buttons and the venue
    /// arrows.
    /// </summary>
    public static class HudBuilder
    {
        /// <summary>
        /// The menu buttons in ClickerUIController.ClickerButtonType order, with the popup each opens.
        /// </summary>
        static readonly string[] ButtonNames = { "SettingsButton", "WheelButton", "PerksButton", "DoomsdayButton", "ShopButton" };
        /// <summary>
        /// PopupNames and States are read with the same index as ButtonNames, so all three arrays
        /// must keep the same length and order. For example, index 2 builds "PerksButton", which
        /// opens the "Upgrades" popup and sets GameState.Perks.
        /// </summary>
        static readonly string[] PopupNames = { "Settings", "Wheel", "Upgrades", "Investors", "Shop" };
        static readonly ClickerGameController.GameState[] States =
        {
            ClickerGameController.GameState.Settings,
            ClickerGameController.GameState.Wheel,
            ClickerGameController.GameState.Perks,
            ClickerGameController.GameState.Doomsday,
            ClickerGameController.GameState.IAP,
        };

        /// <summary>
        /// Only the controller is returned; the other components live on the HUD's children. venues
        /// becomes the content that the venue arrows scroll.
        /// </summary>
        public static ClickerUIController Build(GameObject parent, ItemScrollAnimation venues)
        {
            var go = SceneKit.Node("HUD", parent);
            var ui = go.AddComponent<ClickerUIController>();
            go.AddComponent<SwipeGesture>();

            // Both light groups sit under one "Lights" holder, so ClickerTopBarLights reaches them
            // through lightGroupObject as well as directly.
            var lights = go.AddComponent<ClickerTopBarLights>();
            lights.lightGroupObject = SceneKit.Node("Lights", go, false);
            lights.firstGroup = SceneKit.Node("FirstLights", lights.lightGroupObject);
            lights.secondGroup = SceneKit.Node("SecondLights", lights.lightGroupObject);

            ui.cashAnimation = SceneKit.Clips(go, "cash_spend");
            ui.mainCashLabel = SceneKit.Label("CashLabel", go);
            ui.mainCashLabel.gameObject.AddComponent<LegacyAnimationUI>();
            ui.suffixCashLabel = SceneKit.Label("CashSuffix", go);

            var gold = SceneKit.Node("Gold", go);
            // The gold label is a child of the "Gold" node, and GoldDisplay writes its amount
            // there. The spend clips and sparkle effect share the same parent.
            gold.AddComponent<GoldDisplay>().GoldText = SceneKit.Label("GoldLabel", gold);
            SceneKit.Clips(gold, "gold_spend");
            gold.AddComponent<GoldEffect>().ParticleObjects = new[] { SceneKit.Node("GoldSparkles", gold, false) };

            var boost = SceneKit.Node("Boost", go);
            var boostReadout = boost.AddComponent<AdBoostMultiplier>();
            // The readout has three containers, for an active multiplier, its remaining time and
            // the inactive state, each holding its own label where it needs one.
            boostReadout.CurrentMultiplierContainer = SceneKit.Node("Active", boost);
            boostReadout.CurrentMultiplierText = SceneKit.Label("Multiplier", boostReadout.CurrentMultiplierContainer);
            boostReadout.RemainingTimeContainer = SceneKit.Node("Remaining", boost);
            boostReadout.RemainingTimeText = SceneKit.Label("TimeLeft", boostReadout.RemainingTimeContainer);
            boostReadout.InactiveMultiplierContainer = SceneKit.Node("Inactive", boost);

            var shopMultiplier = SceneKit.Label("ShopMultiplier", go);
            SceneKit.Clips(shopMultiplier.gameObject, "multiplier_pulse");
            shopMultiplier.gameObject.AddComponent<MultiplierBoostIcon>();

            var buy = SceneKit.Node("BuyMultiplier", go);
            var buyButton = buy.AddComponent<BuyMultiplierButton>();
            // The Button is added separately and its click is forwarded to
            // BuyMultiplierButton.OnClick. The label and the three indicator nodes below sit on
            // the same object.
            buy.AddComponent<Button>().onClick.AddListener(buyButton.OnClick);
            buyButton.MultiplierLabel = SceneKit.Label("MultiplierLabel", buy);
            buyButton.MultiplierIndicators = SceneKit.Nodes("Indicator", buy, 3);
            ui.buyMultiplierButton = buyButton;

            // The list is replaced, not appended to, and filled in ButtonNames order, so
            // ui.Buttons[i] is the launcher for button index i.
            ui.Buttons = new List<PopupLauncher>();
            for (int i = 0; i < ButtonNames.Length; i++)
            {
                ui.Buttons.Add(MenuButton(i, go));
            }

            var home = SceneKit.Node<HomeButton>("HomeButton", go);
            // The home button gets a plain Button whose click goes straight to
            // HomeButton.OnHomePressed.
            home.gameObject.AddComponent<Button>().onClick.AddListener(home.OnHomePressed);

            var selectorObject = SceneKit.Node("VenueSelector", go);
            var selector = selectorObject.AddComponent<CasinoUISelector>();
            selector.ScrollingContent = venues;
            // Both arrows are DCButtons wired directly to the selector's shift methods; only the
            // next arrow also carries a SingleUseCTA.
            selector.PreviousButton = SceneKit.Node<DCButton>("PreviousButton", selectorObject);
            selector.PreviousButton.onClick.AddListener(selector.ShiftLeft);
            selector.NextButton = SceneKit.Node<DCButton>("NextButton", selectorObject);
            selector.NextButton.onClick.AddListener(selector.ShiftRight);
            selector.NextButton.gameObject.AddComponent<SingleUseCTA>();

            SceneKit.Node("DebugTrigger", go).AddComponent<DebugTrigger>();

            return ui;
        }

        /// <summary>
        /// A menu button: a toggle whose state opens and closes its popup, marks the game state and
        /// lights up when something there is ready.
        /// </summary>
        static PopupLauncher MenuButton(int index, GameObject hud)
        {
            var go = SceneKit.Node(ButtonNames[index], hud);
            var toggle = go.AddComponent<DCToggle>();
            // Only the button whose index equals ClickerButtonType.AdBoost gets the
            // AdBoostPopupLauncher subtype. Every other index gets a plain PopupLauncher. The
            // switch below keys on the same cast index.
            var launcher = index == (int)ClickerUIController.ClickerButtonType.AdBoost ? go.AddComponent<AdBoostPopupLauncher>() : go.AddComponent<PopupLauncher>();
            launcher.PopupName = PopupNames[index];
            launcher.Button = toggle;
            // The label text is the button name with "Button" removed, so "ShopButton" shows
            // "Shop".
            SceneKit.Label("Label", go, ButtonNames[index].Replace("Button", string.Empty));

            var state = go.AddComponent<GameStateTrigger>();
            state.State = States[index];
            var sound = go.AddComponent<ClickerButtonSound>();
            sound.sound = ClickerSound.selection;

            // The game state is set first: a closing popup reads it as it goes.
            toggle.onValueChanged.AddListener(state.ToggleState);
            toggle.onValueChanged.AddListener(launcher.ShowPopup);
            // The sound listener is added last, so it plays after the popup has been opened or
            // closed.
            toggle.onValueChanged.AddListener(sound.PlaySoundWhenToggled);

            // Each case adds a HUDButtonReadyState with its own ReadyType plus a call-to-action
            // component; an index with no case gets neither.
            switch ((ClickerUIController.ClickerButtonType)index)
            {
                case ClickerUIController.ClickerButtonType.AdBoost:
                    go.AddComponent<HUDButtonReadyState>().ReadyType = HUDButtonReadyState.ReadyTypes.AdBoost;
                    go.AddComponent<MultiplierButtonCTA>();
                    break;
                case ClickerUIController.ClickerButtonType.Upgrades:
                    go.AddComponent<HUDButtonReadyState>().ReadyType = HUDButtonReadyState.ReadyTypes.RoomUpgrades;
                    go.AddComponent<SingleUseCTA>();
                    break;
                case ClickerUIController.ClickerButtonType.Shares:
                    go.AddComponent<HUDButtonReadyState>().ReadyType = HUDButtonReadyState.ReadyTypes.Mutants;
                    go.AddComponent<SingleUseCTA>();
                    // The mutant perks open from the doomsday screen and close with it.
                    launcher.OtherPopsToClose = new[] { "Mutants" };
                    break;
                case ClickerUIController.ClickerButtonType.IAP:
                    go.AddComponent<HUDButtonReadyState>().ReadyType = HUDButtonReadyState.ReadyTypes.GoldBoosts;
                    go.AddComponent<SingleUseCTA>();
                    // The shop button swaps its Art image between the on and off sprites. The
                    // lambda ignores the toggle's bool, and it runs after ShowPopup because it is
                    // added last.
                    var colour = go.AddComponent<ClickerButtonColor>();
                    colour.ButtonSprite = SceneKit.Node<Image>("Art", go);
                    colour.OnSprite = SceneKit.SpriteAsset("shop_button_on");
                    colour.OffSprite = SceneKit.SpriteAsset("shop_button_off");
                    toggle.onValueChanged.AddListener(on => colour.ChangeButtonState());
                    break;
            }
            return launcher;
        }
    }
}
