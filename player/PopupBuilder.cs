/*
 * Builds every popup of the game screen under one "Popups" node. It returns them in a Parts
 * object, together with the list and screen controllers that callers need. Build calls one helper
 * per popup. Most helpers go through NewPopup, which gives the popup an Animator and clips and
 * records it in Parts.Popups under its name. Only after all helpers have run does Build copy that
 * dictionary into PopupManager.Popups, so the manager knows exactly the popups made through
 * NewPopup. These names are the ones the HUD launchers and the doomsday screen's Mutants launcher
 * open by.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The popups, each found by its object name through the PopupManager; all start closed.
    /// </summary>
    public static class PopupBuilder
    {
        /// <summary>
        /// Each perk list and each mutant list gets this many cells, copied from the templates by
        /// CellList.
        /// </summary>
        public const int PerkCells = 5;
        public const int MutantCells = 5;

        /// <summary>
        /// The popups built, by name, and the list controllers the managers drive.
        /// </summary>
        public sealed class Parts
        {
            public PopupManager Manager;
            /// <summary>
            /// The key is the name passed to NewPopup; a second popup with the same name is
            /// rejected.
            /// </summary>
            public Dictionary<string, Popup> Popups = new Dictionary<string, Popup>();
            public DCListController PerksList;
            public DCListController MutantsList;
            public DCListController BoostList;
            public IAPStoreController GoldStore;
            public TutorialPopupController Tutorial;
            public WelcomeBackController WelcomeBack;
            public DoomsdayScreenController Doomsday;
        }

        /// <summary>
        /// perkImages and mutantImages are sprite asset names, which Sprites turns into sprites in
        /// the same order.
        /// </summary>
        public static Parts Build(GameObject parent, Templates templates, string[] perkImages, string[] mutantImages)
        {
            var parts = new Parts();
            var go = SceneKit.Node("Popups", parent);
            parts.Manager = go.AddComponent<PopupManager>();

            // Each helper adds its popups to parts.Popups. Every name must be unique across the
            // helpers, since Dictionary.Add throws ArgumentException on a duplicate key.
            Settings(go, parts);
            Wheel(go, parts);
            Perks(go, parts, templates, perkImages);
            Doomsday(go, parts, templates);
            Mutants(go, parts, templates, mutantImages);
            Shop(go, parts, templates);
            TutorialPopup(go, parts);
            WelcomeBack(go, parts);
            Message(go, parts);
            Permissions(go, parts);
            RateGame(go, parts);
            // Dialog takes no Parts because it is not made through NewPopup, so it is never in
            // Parts.Popups or in the manager's list.
            Dialog(go);
            DebugPopup(go, parts, templates);

            // The list is copied only after every helper has run, so it also holds the message,
            // permissions and rate-game dialogs nested under their holders.
            parts.Manager.Popups = new List<Popup>(parts.Popups.Values);
            go.AddComponent<DoomsdayScreenPreloader>();
            return parts;
        }

        /// <summary>
        /// hideMainScreen defaults to true. The tutorial, welcome back and the three holder dialogs
        /// pass false.
        /// </summary>
        static Popup NewPopup(string name, GameObject parent, Parts parts, bool hideMainScreen = true)
        {
            var popup = SceneKit.Node<Popup>(name, parent, false);
            popup.HideMainScreen = hideMainScreen;
            popup.Animator = popup.gameObject.AddComponent<Animator>();
            popup.Animation = SceneKit.Clips(popup.gameObject);
            // Registering here is what puts a popup under the manager; Add throws if the name is
            // already taken.
            parts.Popups.Add(name, popup);
            return popup;
        }

        static void Settings(GameObject parent, Parts parts)
        {
            var popup = NewPopup("Settings", parent, parts);
            var go = popup.gameObject;
            var about = go.AddComponent<AboutController>();
            about.SessionEarnings = SceneKit.Label("SessionEarnings", go);
            about.LifetimeEarnings = SceneKit.Label("LifetimeEarnings", go);
            about.TotalInvestors = SceneKit.Label("TotalMutants", go);
            about.TotalResets = SceneKit.Label("TotalResets", go);

            // Both toggles get an AudioToggle, each set to its own channel, Sound or Music.
            SceneKit.Node<Toggle>("SoundToggle", go).gameObject.AddComponent<AudioToggle>().Audio = AudioToggle.AudioSelection.Sound;
            SceneKit.Node<Toggle>("MusicToggle", go).gameObject.AddComponent<AudioToggle>().Audio = AudioToggle.AudioSelection.Music;

            // Every button here forwards to AboutController, the popup's only controller, which
            // also fills the four earnings and reset labels above.
            SceneKit.ButtonNode("RateButton", go, about.OnRateClicked);
            SceneKit.ButtonNode("SupportButton", go, about.OnSupportClicked);
            SceneKit.ButtonNode("MoreGamesButton", go, about.OnMoreGamesClicked);
            SceneKit.ButtonNode("GooglePlayButton", go, about.OnGooglePlayClicked);
            SceneKit.ButtonNode("GameCenterButton", go, about.OnGameCenterClicked);
            SceneKit.ButtonNode("ResetButton", go, about.OnResetClicked);
            SceneKit.ButtonNode("CloseButton", go, about.OnCloseClicked);
        }

        /// <summary>
        /// The ad boost wheel: three zones of 2x, 3x and 4x (one more each on the boosted wheel).
        /// </summary>
        static void Wheel(GameObject parent, Parts parts)
        {
            var popup = NewPopup("Wheel", parent, parts);
            var go = popup.gameObject;
            var controller = go.AddComponent<AdBoostController>();
            var gauge = go.AddComponent<PressureGauge>();

            // The controller is given its popup and gauge first; the gauge's own parts are filled
            // in below.
            controller.Popup = popup;
            controller.PressureGauge = gauge;
            var watch = SceneKit.Node<DCButton>("WatchAdButton", go);
            watch.onClick.AddListener(controller.OnWatchAdClicked);
            controller.WatchAdButton = watch;
            controller.WatchAdText = SceneKit.Label("WatchAdLabel", watch.gameObject);
            controller.NoVideoText = SceneKit.Label("NoVideoLabel", go);
            controller.SpinButton = SceneKit.ButtonNode("SpinButton", go, controller.OnSpinClicked);
            SceneKit.ButtonNode("CloseButton", go, controller.OnCloseClicked);

            var dial = SceneKit.Node("Gauge", go);
            gauge.Animator = dial.AddComponent<Animator>();
            gauge.Arrow = SceneKit.Node("Arrow", dial).transform;
            // The curve runs linearly from (0, 0) to (1, 1). The gauge is given four seconds,
            // three spins, a start angle of 0 and 5 degrees of padding.
            gauge.AnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            gauge.AnimationTime = 4f;
            gauge.AnimationNumSpins = 3;
            gauge.StartAngle = 0f;
            gauge.AnglePadding = 5f;
            gauge.ActiveMultiplierColour = Color.white;
            gauge.InactiveMultiplierColour = new Color(0.5f, 0.5f, 0.5f);

            // Segment i+1 takes multipliers[i] and colours[i]. The two arrays must stay the same
            // length, because ZoneData and the loop are both sized from multipliers.
            int[] multipliers = { 2, 3, 4 };
            Color[] colours = { new Color(0.3f, 0.8f, 0.3f), new Color(0.9f, 0.7f, 0.1f), new Color(0.9f, 0.2f, 0.2f) };
            gauge.ZoneData = new PressureGauge.Zone[multipliers.Length];
            var styles = new List<PressureGauge.ZoneStyle>();
            for (int i = 0; i < multipliers.Length; i++)
            {
                // Segments are numbered from 1 while ZoneData is indexed from 0, so ZoneData[0] is
                // "Segment1"; both segment components get that same number.
                int segment = i + 1;
                var segmentObject = SceneKit.Node("Segment" + segment, dial);
                var image = segmentObject.AddComponent<Image>();
                segmentObject.AddComponent<PressureGaugeSegmentColourable>().Segment = segment;
                SceneKit.Node<PressureGaugeSegmentToggle>("Lit", segmentObject, false).Segment = segment;

                // The fixed 120-degree span fills the circle only while there are three zones.
                // With three, zone 0 covers 0 to 120, zone 1 covers 120 to 240 and zone 2 ends at
                // 360.
                gauge.ZoneData[i] = new PressureGauge.Zone
                {
                    MultiplierText = SceneKit.Label("Multiplier", segmentObject),
                    Colourables = new[] { image },
                    Glow = SceneKit.Node("Glow", segmentObject, false),
                    FromAngle = 120f * i,
                    ToAngle = 120f * (i + 1),
                    BaseMultiplier = multipliers[i],
                };
                // Each segment gets two styles sharing its colour: Regular with the base
                // multiplier and Augmented with one more. So Segment2 gives Regular 3 and
                // Augmented 4, and the array holds six styles.
                styles.Add(new PressureGauge.ZoneStyle { WheelType = PressureGauge.WheelType.Regular, Multiplier = multipliers[i], Segment = segment, Colour = colours[i] });
                styles.Add(new PressureGauge.ZoneStyle { WheelType = PressureGauge.WheelType.Augmented, Multiplier = multipliers[i] + 1, Segment = segment, Colour = colours[i] });
            }
            gauge.ZoneStyles = styles.ToArray();

            var lights = SceneKit.Node<AdBoostLightController>("Lights", go);
            lights.glowGlobe = SceneKit.Node("GlowGlobe", lights.gameObject);
            lights.glowArrow = SceneKit.Node("GlowArrow", lights.gameObject);
            var bulbs = SceneKit.Node("Bulbs", lights.gameObject);
            // There are twenty bulbs under "Bulbs", plus two lights for each corner group.
            lights.lights = new List<GameObject>(SceneKit.Nodes("Bulb", bulbs, 20));
            lights.upperLeftLights = new List<GameObject>(SceneKit.Nodes("UpperLeft", lights.gameObject, 2));
            lights.lowerLeftLights = new List<GameObject>(SceneKit.Nodes("LowerLeft", lights.gameObject, 2));
            lights.upperRightLights = new List<GameObject>(SceneKit.Nodes("UpperRight", lights.gameObject, 2));
            lights.lowerRightLights = new List<GameObject>(SceneKit.Nodes("LowerRight", lights.gameObject, 2));
        }

        /// <summary>
        /// A scrolling list whose cells are copies of the cell template.
        /// </summary>
        static DCListController CellList(GameObject parent, GameObject cellTemplate, string cellName, int cells)
        {
            // The explicit cast needs the List node's transform to be a RectTransform; otherwise
            // it throws InvalidCastException.
            var scroll = SceneKit.Node<SproingyScrollRect>("Scroll", parent);
            var go = SceneKit.Node("List", scroll.gameObject);
            go.AddComponent<VerticalLayoutGroup>();
            scroll.content = (RectTransform)go.transform;
            var list = go.AddComponent<DCListController>();
            list.grid = go;
            for (int i = 0; i < cells; i++)
            {
                // Cells take the index appended to their name and are set 200 units apart
                // downward: "Perk0" at y 0, "Perk4" at y -800.
                SceneKit.Place(cellTemplate, go, cellName + i).transform.localPosition = new Vector3(0f, -200f * i, 0f);
            }
            return list;
        }

        static void Perks(GameObject parent, Parts parts, Templates templates, string[] images)
        {
            var popup = NewPopup("Upgrades", parent, parts);
            var go = popup.gameObject;
            var perks = go.AddComponent<RoomPerksController>();
            perks.PerksContainer = SceneKit.Node("Perks", go);
            // The list is built inside the Perks container, and the image database sits on the
            // list object itself.
            parts.PerksList = CellList(perks.PerksContainer, templates.PerkCell, "Perk", PerkCells);
            parts.PerksList.gameObject.AddComponent<PerksImageDatabase>().InvestorSprites = Sprites(images);
            perks.AllPerksPurchaseContainer = SceneKit.Node("AllBought", go);
        }

        static void Mutants(GameObject parent, Parts parts, Templates templates, string[] images)
        {
            var popup = NewPopup("Mutants", parent, parts);
            // The mutant list hangs directly off the popup; no controller is added to this popup
            // here.
            parts.MutantsList = CellList(popup.gameObject, templates.MutantCell, "MutantPerk", MutantCells);
            parts.MutantsList.gameObject.AddComponent<InvestorImageDatabase>().InvestorSprites = Sprites(images);
        }

        static Sprite[] Sprites(string[] names)
        {
            // One sprite per name in the same order, so sprite i comes from name i. An empty array
            // gives an empty result, and a null array throws on Length.
            var sprites = new Sprite[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                sprites[i] = SceneKit.SpriteAsset(names[i]);
            }
            return sprites;
        }

        /// <summary>
        /// The red button screen; PopupManager finds it as "Investors". Its button to the mutant perks
        /// opens the "Mutants" popup.
        /// </summary>
        static void Doomsday(GameObject parent, Parts parts, Templates templates)
        {
            var popup = NewPopup("Investors", parent, parts);
            var go = popup.gameObject;
            var doomsday = go.AddComponent<DoomsdayScreenController>();
            // The controller is kept in Parts and given the popup's own Animator, so both work
            // through the one Animator NewPopup added.
            parts.Doomsday = doomsday;
            doomsday.Popup = popup;
            doomsday.Animator = popup.Animator;

            var background = SceneKit.Node("Background", go);
            // The tutorial and non-tutorial variants are stored as matching pairs of arrays. The
            // NUF nodes are made with the false flag, while Background and Screen use the default.
            doomsday.NonTutorialBackgroundNodes = new[] { background };
            doomsday.TutorialBackgroundNodes = new[] { SceneKit.Node("NUFBackground", go, false) };
            var screen = SceneKit.Node("Screen", go);
            screen.AddComponent<ShakeProgrammatic>();
            doomsday.NonTutorialNodes = new[] { screen };
            doomsday.TutorialNodes = new[] { SceneKit.Node("NUFScreen", go, false) };

            doomsday.MutationHeader = SceneKit.Label("MutationHeader", screen);
            doomsday.MutationBonus = SceneKit.Label("MutationBonus", screen);
            doomsday.ApocalypseWarning = SceneKit.Label("ApocalypseWarning", screen);
            doomsday.DetonationGain = SceneKit.Label("DetonationGain", go);
            doomsday.DetonationGainAttaboy = SceneKit.Label("DetonationGainAttaboy", go);
            SceneKit.Label("HumansPerRoom", go).gameObject.AddComponent<HumanCountAttaboy>();
            SceneKit.ButtonNode("RedButton", go, doomsday.OnRedButtonClicked);

            // This launcher opens "Mutants" like the HUD buttons open theirs, but with only the
            // ShowPopup listener: it has no game state trigger and no sound.
            var mutants = SceneKit.Node("MutantsButton", screen);
            var launcher = mutants.AddComponent<PopupLauncher>();
            launcher.PopupName = "Mutants";
            launcher.Button = mutants.AddComponent<DCToggle>();
            launcher.Button.onValueChanged.AddListener(launcher.ShowPopup);

            // The apocalypse templates come from the caller, and they are placed relative to the
            // ApocalypseLocator transform created next.
            doomsday.NUFApocalypseTemplate = templates.NUFApocalypse;
            doomsday.ApocalypseTemplates = templates.Apocalypses;
            doomsday.ApocalypseLocator = SceneKit.Node("ApocalypseLocator", go).transform;
            doomsday.InputShield = SceneKit.Node<CanvasGroup>("InputShield", go);
        }

        /// <summary>
        /// The shop: the gold boosts tab and the gold store tab, one shown at a time.
        /// </summary>
        static void Shop(GameObject parent, Parts parts, Templates templates)
        {
            var popup = NewPopup("Shop", parent, parts);
            var go = popup.gameObject;

            // Both tabs join one ToggleGroup. isOn is set before any listener is added, so nothing
            // fires while building.
            var tabs = SceneKit.Node<ToggleGroup>("Tabs", go);
            var boostTab = SceneKit.Node<Toggle>("BoostTab", tabs.gameObject);
            var goldTab = SceneKit.Node<Toggle>("GoldTab", tabs.gameObject);
            boostTab.isOn = true;
            boostTab.group = tabs;
            goldTab.group = tabs;

            var boosts = SceneKit.Node<BoostStoreController>("Boosts", go);
            // BoostList fills boosts.BoostItems and returns the list controller kept in Parts.
            parts.BoostList = BoostList(boosts, templates.PurchaseEffect);
            boosts.CoinClonerDescriptionText = SceneKit.Label("CoinClonerDescription", boosts.gameObject);
            boosts.IAPStoreToggle = goldTab;

            var store = SceneKit.Node<IAPStoreController>("GoldStore", go);
            parts.GoldStore = store;
            store.Container = SceneKit.Node("Products", store.gameObject).transform;
            store.TopStoreItem = Product("TopProduct", store.Container.gameObject);
            store.StoreItems = new List<IAPPurchaseObjectController>();
            // Builds TopProduct plus Product0 to Product2, so four product views in all, each made
            // by Product.
            for (int i = 0; i < 3; i++)
            {
                store.StoreItems.Add(Product("Product" + i, store.Container.gameObject));
            }
            // Each entry pairs an image name with a sprite asset for the store to look up.
            store.Images = new List<IAPStoreController.IAPImage>
            {
                new IAPStoreController.IAPImage { Name = "Iap_Gold_Small", Image = SceneKit.SpriteAsset("iap_gold_small") },
                new IAPStoreController.IAPImage { Name = "Iap_Gold_Large", Image = SceneKit.SpriteAsset("iap_gold_large") },
            };
            store.RegularBanner = SceneKit.Node("RegularBanner", store.gameObject);
            store.SalesBanner = SceneKit.Node("SalesBanner", store.gameObject, false);
            store.SalesTitle = SceneKit.Label("SalesTitle", store.SalesBanner);

            // Each tab's bool goes straight to SetActive on its panel, so as the group switches
            // tabs, one panel is shown at a time.
            boostTab.onValueChanged.AddListener(boosts.gameObject.SetActive);
            goldTab.onValueChanged.AddListener(store.gameObject.SetActive);
            // This listener is added after SetActive, so OnGoldTabClicked runs once the store
            // object has already been switched.
            goldTab.onValueChanged.AddListener(store.OnGoldTabClicked);
        }

        /// <summary>
        /// The gold boosts, named as the shop sheet's ObjectIds.
        /// </summary>
        static DCListController BoostList(BoostStoreController boosts, GameObject purchaseEffect)
        {
            var scroll = SceneKit.Node<SproingyScrollRect>("Scroll", boosts.gameObject);
            var go = SceneKit.Node("List", scroll.gameObject);
            go.AddComponent<VerticalLayoutGroup>();
            scroll.content = (RectTransform)go.transform;
            var list = go.AddComponent<DCListController>();
            list.grid = go;

            // The order of types sets each item's position and which item is last. BoosterBooster
            // must stay last, because BoosterBoosterContainer is taken from the final item.
            BoostShopItem.ItemType[] types = { BoostShopItem.ItemType.CoinCloner, BoostShopItem.ItemType.MultiMutants, BoostShopItem.ItemType.DaySkip, BoostShopItem.ItemType.BoosterBooster };
            for (int i = 0; i < types.Length; i++)
            {
                // The object name and Name are both the enum's ToString, such as "DaySkip". Items
                // are spaced 200 units downward, as in CellList.
                var item = SceneKit.Node<BoostShopItem>(types[i].ToString(), go);
                item.transform.localPosition = new Vector3(0f, -200f * i, 0f);
                item.Name = types[i].ToString();
                item.Type = types[i];
                item.NameLabel = SceneKit.Label("Name", item.gameObject);
                item.DescriptionLabel = SceneKit.Label("Description", item.gameObject);
                item.IconImage = SceneKit.Node<Image>("Icon", item.gameObject);
                // Not the cell's PurchaseButton: a boost cell never counts itself purchasable, so the
                // list cell would keep that button locked.
                var buy = SceneKit.ButtonNode("BuyButton", item.gameObject, item.Purchase);
                // The cost label is a child of the buy button.
                item.CostLabels = new[] { SceneKit.Label("Cost", buy.gameObject) };
                item.PurchaseEffect = purchaseEffect;
                // Items are appended to the store's existing BoostItems list, which this method
                // does not create.
                boosts.BoostItems.Add(item);
            }
            // This takes the last item added, which is BoosterBooster in the current type order.
            boosts.BoosterBoosterContainer = boosts.BoostItems[boosts.BoostItems.Count - 1].gameObject;
            return list;
        }

        static IAPPurchaseObjectController Product(string name, GameObject parent)
        {
            var go = SceneKit.Node(name, parent);
            var product = go.AddComponent<IAPPurchaseObjectController>();
            product.RegularContainer = SceneKit.Node("Regular", go);
            product.RegularTitle = SceneKit.Label("RegularAmount", product.RegularContainer);
            // The regular and sale views are siblings. Sale and HotDeal are made with the false
            // flag, and Regular with the default.
            product.SalesContainer = SceneKit.Node("Sale", go, false);
            product.SalesTitle = SceneKit.Label("SaleTitle", product.SalesContainer);
            product.GetTitles = new[] { SceneKit.Label("SaleAmount", product.SalesContainer) };
            product.HotDealContainer = SceneKit.Node("HotDeal", go, false);
            product.Image = SceneKit.Node<Image>("Picture", go);
            // The price label sits on the buy button, whose click calls OnPurchase.
            var buy = SceneKit.ButtonNode("BuyButton", go, product.OnPurchase);
            product.Price = SceneKit.Label("Price", buy.gameObject);
            return product;
        }

        static void TutorialPopup(GameObject parent, Parts parts)
        {
            // Passing false keeps the main screen visible behind the tutorial.
            var popup = NewPopup("Tutorial", parent, parts, false);
            var go = popup.gameObject;
            var tutorial = go.AddComponent<TutorialPopupController>();
            parts.Tutorial = tutorial;
            tutorial.Text = SceneKit.Label("Text", go);
            var faces = SceneKit.Node("Faces", go);
            // Three faces in a fixed order: Normal, Manic, Deadpan.
            tutorial.ExpressionStates = new[] { SceneKit.Node("Normal", faces), SceneKit.Node("Manic", faces), SceneKit.Node("Deadpan", faces) };
            var evolutions = SceneKit.Node("Evolutions", go);
            // One Image per EvoState name, in the order Enum.GetNames returns them (sorted by
            // value), so EvolutionStates[i] matches the enum's i-th value.
            var states = System.Enum.GetNames(typeof(CharacterEvolutionMappings.EvoState));
            tutorial.EvolutionStates = new Image[states.Length];
            for (int i = 0; i < states.Length; i++)
            {
                tutorial.EvolutionStates[i] = SceneKit.Node<Image>(states[i], evolutions);
            }
            tutorial.TapToContinueVisual = SceneKit.Node("TapToContinue", go, false);
            // The continue button is built and then deactivated at once; the controller keeps a
            // TapToContinueDelay of 0.5.
            tutorial.TapToContinueButton = SceneKit.ButtonNode("ContinueButton", go, tutorial.OnTutorialButtonClicked).gameObject;
            tutorial.TapToContinueButton.SetActive(false);
            tutorial.TapToContinueDelay = 0.5f;
        }

        static void WelcomeBack(GameObject parent, Parts parts)
        {
            var popup = NewPopup("WelcomeBack", parent, parts, false);
            var go = popup.gameObject;
            var welcome = go.AddComponent<WelcomeBackController>();
            parts.WelcomeBack = welcome;
            welcome.Popup = popup;
            welcome.TimeAwayText = SceneKit.Label("TimeAway", go);
            welcome.EarningsText = SceneKit.Label("Earnings", go);
            var close = SceneKit.ButtonNode("CloseButton", go, welcome.OnCloseClicked);
            // The music trigger rides on the close button. ButtonPress is added to the same
            // onClick after the close handler, with Main0 as the track and Continue set.
            var music = close.gameObject.AddComponent<MusicTrigger>();
            music.TriggerEvent = MusicTrigger.Trigger.OnButtonPressed;
            music.Track = MusicTrackType.Main0;
            music.Continue = true;
            close.onClick.AddListener(music.ButtonPress);
        }

        /// <summary>
        /// The shared message box; its singleton sits on an always active holder around the popup.
        /// </summary>
        static void Message(GameObject parent, Parts parts)
        {
            // The controller sits on the holder, and the popup it shows is a child registered as
            // "MessageDialog". Permissions and RateGame repeat this holder-then-dialog shape.
            var holder = SceneKit.Node("Message", parent);
            var message = holder.AddComponent<MessagePopup>();
            message.Popup = NewPopup("MessageDialog", holder, parts, false);
            var go = message.Popup.gameObject;
            message.TitleText = SceneKit.Label("Title", go);
            message.MessageText = SceneKit.Label("Message", go);
            var yes = SceneKit.ButtonNode("YesButton", go, message.OnYesPressed);
            message.YesText = new[] { SceneKit.Label("YesLabel", yes.gameObject) };
            var no = SceneKit.ButtonNode("NoButton", go, message.OnNoPressed);
            // Of the two buttons, only the no button is stored as an object; both label arrays
            // hold a single label.
            message.NoButton = no.gameObject;
            message.NoText = new[] { SceneKit.Label("NoLabel", no.gameObject) };
        }

        static void Permissions(GameObject parent, Parts parts)
        {
            var holder = SceneKit.Node("Permissions", parent);
            var permissions = holder.AddComponent<PermissionsPopup>();
            // Registered as "PermissionsDialog"; its allow and deny buttons are its only inputs.
            permissions.Popup = NewPopup("PermissionsDialog", holder, parts, false);
            var go = permissions.Popup.gameObject;
            SceneKit.ButtonNode("AllowButton", go, permissions.AllowPermissions);
            SceneKit.ButtonNode("DenyButton", go, permissions.DenyPermissions);
        }

        static void RateGame(GameObject parent, Parts parts)
        {
            var holder = SceneKit.Node("RateGame", parent);
            var rate = holder.AddComponent<RateGamePopup>();
            // Registered as "RateGameDialog", with a rate button and a later button.
            rate.Popup = NewPopup("RateGameDialog", holder, parts, false);
            var go = rate.Popup.gameObject;
            SceneKit.ButtonNode("RateButton", go, rate.OnRateGamePressed);
            SceneKit.ButtonNode("LaterButton", go, rate.OnLaterPressed);
        }

        /// <summary>
        /// The older yes/no dialog; it hides its screen itself on start.
        /// </summary>
        static void Dialog(GameObject parent)
        {
            var go = SceneKit.Node("PopupDialog", parent);
            var dialog = go.AddComponent<PopupDialog>();
            dialog.dialogScreen = SceneKit.Node("Screen", go);
            // These are UILabel nodes on the inner "Screen", not labels from SceneKit.Label.
            dialog.titleLabel = SceneKit.Node<UILabel>("Title", dialog.dialogScreen);
            dialog.messageLabel = SceneKit.Node<UILabel>("Message", dialog.dialogScreen);
            dialog.message2Label = SceneKit.Node<UILabel>("Message2", dialog.dialogScreen);
            dialog.girlImage = SceneKit.Node("Girl", dialog.dialogScreen);
            dialog.yesNoButtons = SceneKit.Node("YesNo", dialog.dialogScreen);
            var yes = SceneKit.ButtonNode("YesButton", dialog.yesNoButtons, dialog.OnClickYes);
            dialog.yesButtonSound = yes.gameObject.AddComponent<ClickerButtonSound>();
            // The yes button plays its sound after the OnClickYes handler it was built with.
            yes.onClick.AddListener(dialog.yesButtonSound.PlaySound);
            SceneKit.ButtonNode("NoButton", dialog.yesNoButtons, dialog.OnClickNo);
            // The OK button shares OnClickYes with the yes button and is stored as an object,
            // unlike the yes/no pair.
            dialog.OKButton = SceneKit.ButtonNode("OKButton", dialog.dialogScreen, dialog.OnClickYes).gameObject;
        }

        static void DebugPopup(GameObject parent, Parts parts, Templates templates)
        {
            // Registered as "Debug" with the default, so it hides the main screen.
            var popup = NewPopup("Debug", parent, parts);
            var go = popup.gameObject;
            var menu = go.AddComponent<DebugMenu>();

            var coins = SceneKit.Node<Slider>("CoinSlider", go);
            // The coin slider runs from 1 to 9 and starts at 1; the multiplier slider runs from 0
            // to 1 and also starts at 1. Values are set before the listeners are added.
            coins.minValue = 1f;
            coins.maxValue = 9f;
            coins.value = 1f;
            // Both lambdas drop the slider value and call SliderValueChanged with no argument,
            // whichever slider moved.
            coins.onValueChanged.AddListener(value => menu.SliderValueChanged());
            var multiplier = SceneKit.Node<Slider>("CoinMultiplier", go);
            multiplier.minValue = 0f;
            multiplier.maxValue = 1f;
            multiplier.value = 1f;
            multiplier.onValueChanged.AddListener(value => menu.SliderValueChanged());
            // SceneKit.Set is given the menu, a member name as it stands, and the value to store
            // under it.
            SceneKit.Set(menu, "m_coinSlider", coins);
            SceneKit.Set(menu, "m_coinMultiplier", multiplier);
            SceneKit.Set(menu, "m_coinSuffix", SceneKit.Label("CoinAmount", go));
            SceneKit.Set(menu, "m_languageLabel", SceneKit.Label("Language", go));
            SceneKit.Set(menu, "m_languageDebugPrefab", templates.LanguageDebug);

            // The confirm box holds the confirm and cancel buttons, which call ConfirmReset and
            // CancelReset.
            var confirm = SceneKit.Node("ResetConfirm", go, false);
            SceneKit.Set(menu, "m_resetConfirmBox", confirm);
            SceneKit.ButtonNode("ConfirmButton", confirm, menu.ConfirmReset);
            SceneKit.ButtonNode("CancelButton", confirm, menu.CancelReset);

            // Each key names a button node and maps to the menu method its click calls. A
            // duplicate key would make the initializer throw ArgumentException.
            var actions = new Dictionary<string, UnityAction>
            {
                { "AddCoinsButton", menu.AddCoins },
                { "AddGoldButton", menu.AddGold },
                { "AddMutantsButton", menu.AddMutants },
                { "PreviousLanguageButton", menu.DecrementLanguage },
                { "NextLanguageButton", menu.IncrementLanguage },
                { "AdvanceNUFButton", menu.AdvanceNUF },
                { "PurchaseAllButton", menu.PurchaseAll },
                { "SkipNUFButton", menu.SkipNUF },
                { "UnlockAllButton", menu.UnlockAll },
                { "HardResetButton", menu.HardReset },
                { "ResetProfileButton", menu.ResetProfile },
                { "ResetMultiplierButton", menu.ResetMultiplier },
                { "NotificationsButton", menu.ScheduleNotifications },
            };
            foreach (KeyValuePair<string, UnityAction> action in actions)
            {
                SceneKit.ButtonNode(action.Key, go, action.Value);
            }
            SceneKit.Node<Toggle>("LanguageDebugToggle", go).onValueChanged.AddListener(menu.ToggleLanguageDebug);

            // The log's label is made as a sibling, "LogLabel", under the popup rather than under
            // "Log".
            SceneKit.Node<DebugMenuLog>("Log", go).TextLabel = SceneKit.Label("LogLabel", go);
        }
    }
}
