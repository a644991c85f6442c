/*
 * Builds the whole "Game" scene in code in one pass. It first creates the shared templates, camera
 * and event system, then a child object for each manager, then the canvas with the sliding main
 * screen, the venues with their rooms, the HUD and the popups. Only after every builder has
 * returned does it wire the managers' fields to those pieces and to the assets from Assets. A
 * final pass over every root lets SceneKit.Fill handle the remaining behaviours, so it runs after
 * all of the explicit wiring. Characters is set before the venues are built and stays readable
 * after Build returns.
 */
using System.Collections.Generic;
using System.IO;
using Achievements;
using MelriLor.TechArt;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The "Game" scene that GameLoader loads: the game controller and its managers, the main screen
    /// with the venues and their rooms, the HUD and the popups.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// The icons of the perk and mutant perk lists, named as the sheets' Image column.
        /// </summary>
        static readonly string[] PerkImages = { "perk_profit", "perk_speed", "perk_game" };
        /// <summary>
        /// This is the perk list plus "perk_mutant". Both arrays go to PopupBuilder.
        /// </summary>
        static readonly string[] MutantImages = { "perk_profit", "perk_speed", "perk_game", "perk_mutant" };

        /// <summary>
        /// The character assets of the rooms, one a room in a venue; no scene field holds them, so
        /// they are kept here for whoever builds a character.
        /// </summary>
        public static Character[] Characters { get; private set; }

        /// <summary>
        /// Takes no arguments, so it can be registered directly as the "Game" scene builder.
        /// </summary>
        public static void Build()
        {
            // Runs first because VenueBuilder and PopupBuilder take the templates, and the manager
            // wiring below reads their effects, present and particles.
            var templates = Templates.Build();

            var cameraObject = new GameObject("UICamera");
            cameraObject.tag = "MainCamera";
            // The camera sits at z -100, in front of the canvas. An orthographic size of half the
            // screen height in pixels makes one world unit show as one pixel vertically.
            cameraObject.transform.localPosition = new Vector3(0f, 0f, -100f);
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = Screen.height / 2f;

            // The EventSystem created here is the one the host's pointer events are built from
            // (EventSystem.current).
            new GameObject("EventSystem").AddComponent<EventSystem>();

            var game = new GameObject("GameController").AddComponent<ClickerGameController>();

            var managers = new GameObject("Managers");
            // Each manager is a child named after its type, for example "UpgradesManager". The
            // ones whose result is not kept here get no explicit fields and are handled only by
            // the final Fill pass.
            var levelUp = Manager<LevelUpObjectManager>(managers);
            var upgrades = Manager<UpgradesManager>(managers);
            var investors = Manager<InvestorManager>(managers);
            var casinos = Manager<CasinoManager>(managers);
            Manager<AdBoostManager>(managers);
            var shop = Manager<ShopManager>(managers);
            var tutorials = Manager<TutorialManager>(managers);
            // The handler sits on the TutorialManager's own object, not on a separate child.
            tutorials.gameObject.AddComponent<TutorialEventHandler>();
            var achievements = Manager<AchievementManager>(managers);
            var fairies = Manager<FairieManager>(managers);
            Manager<SettingsManager>(managers);
            var sound = Manager<SoundManager>(managers);
            var music = Manager<MusicManager>(managers);
            music.gameObject.AddComponent<DeviceMusicChangeHandler>();
            Manager<AdvertisingManager>(managers);
            Manager<AdBoostVideoCacher>(managers);
            Manager<ForceTouchableManager>(managers);
            Manager<ClickerNotifications>(managers);
            Manager<MelriLor.Core.PermissionsManager>(managers);
            var users = Manager<UserConfigManager>(managers);

            var canvasObject = SceneKit.Node("Canvas", (Transform)null);
            var screen = (RectTransform)canvasObject.transform;
            // The canvas is sized to the screen in pixels, matching the camera's
            // one-unit-per-pixel scale.
            screen.sizeDelta = new Vector2(Screen.width, Screen.height);
            var canvas = canvasObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = camera;
            canvasObject.AddComponent<CanvasGroup>();
            canvasObject.AddComponent<TouchableRaycaster>();

            // The main screen slides out while a popup covers it; its content holds the venues side by
            // side, scrolled one at a time.
            var mainScreen = SceneKit.Node<MainScreenAnimation>("MainScreen", canvasObject);
            mainScreen.Content = SceneKit.Node("Content", mainScreen.gameObject);
            mainScreen.Curve = Linear();
            // The slide distance is one full screen width to the left.
            mainScreen.Distance = -Screen.width;
            mainScreen.MaxTime = 0.3f;
            mainScreen.Animation = SceneKit.Clips(mainScreen.gameObject);

            var venuesObject = SceneKit.Node("Venues", mainScreen.Content);
            venuesObject.AddComponent<SectorManager>();
            var venues = venuesObject.AddComponent<ItemScrollAnimation>();
            venues.MaxTime = 0.4f;
            venues.Curve = Linear();
            venues.ScreenAnimation = SceneKit.Clips(venuesObject, "screen_right_to_left", "screen_left_to_right");
            venuesObject.AddComponent<AnimationListener>();
            // Each room builds its character from these as its venue is built.
            Characters = new Character[Templates.RoomsPerVenue];
            for (int i = 0; i < Characters.Length; i++)
            {
                Characters[i] = Assets.CharacterAsset("Character" + i);
            }

            var casinoControllers = new List<CasinoController>();
            var casinoImages = new List<Sprite>();
            // Each venue gets its first global room index, i * RoomsPerVenue. With 5 rooms per
            // venue, venue 2 starts at room 10. The controller list and the image list are filled
            // in the same loop, so entry i of each belongs to venue i ("venue_" + i).
            for (int i = 0; i < Templates.Venues; i++)
            {
                var sector = VenueBuilder.Build(i, venuesObject, i * Templates.RoomsPerVenue, templates, screen);
                casinoControllers.Add(sector.CasinoController);
                casinoImages.Add(SceneKit.SpriteAsset("venue_" + i));
            }

            // The sibling order is HUD, ScreenMask, popups, InputShield, and later canvas siblings
            // draw on top. This puts the shield over everything; it starts disabled.
            var ui = HudBuilder.Build(canvasObject, venues);
            var screenMask = SceneKit.Node<Image>("ScreenMask", canvasObject);
            var popups = PopupBuilder.Build(canvasObject, templates, PerkImages, MutantImages);
            var inputShield = SceneKit.Node<Touchable>("InputShield", canvasObject);
            inputShield.enabled = false;

            game._clickerUIController = ui;
            // Passing true to GetComponentInChildren finds the selector even if it is inactive.
            game.arrowSelector = ui.GetComponentInChildren<CasinoUISelector>(true);
            ui.WelcomeBackObject = popups.WelcomeBack;
            ui.InputShield = inputShield;
            ui.ScreenMask = screenMask.gameObject;
            ui.MainScreenAnimation = mainScreen;

            // The same casino controller list is shared by the level-up manager and the casino
            // manager.
            levelUp.listControllers = casinoControllers;
            levelUp.unlockEffect = templates.UnlockEffect;
            levelUp.upgradeEffects = templates.UpgradeEffects;
            upgrades.listController = popups.PerksList;
            investors.listController = popups.MutantsList;
            casinos.casinoControllers = casinoControllers;
            casinos.casinoImages = casinoImages;
            shop.listController = popups.BoostList;
            shop.iapController = popups.GoldStore;
            // Every Assets call here creates new assets, so these managers do not share instances
            // with any other caller.
            tutorials.Tutorials = Assets.Tutorials();
            tutorials.ClickerUIController = ui;
            tutorials.Popup = popups.Tutorial;
            achievements.Data = Assets.Achievements();
            achievements.Enabled = true;
            fairies.PresentTemplates = new[] { templates.Present };
            fairies.ParticleTemplates = templates.Particles;
            sound.SoundClips = Assets.Sounds();
            music.MusicList = Assets.Music();
            // The default config is also the first entry of UserConfigs. Only the "QA" config
            // skips the tutorial.
            users.DefaultConfig = Assets.UserConfigAsset("Default", false);
            users.UserConfigs = new[] { users.DefaultConfig, Assets.UserConfigAsset("QA", true) };

            var screenshots = new GameObject("ScreenshotTool").AddComponent<ScreenshotTool>();
            screenshots.ObjectsToHide = new[] { ui.gameObject };
            // Screenshots go into a "Screenshots" folder under the platform's persistent data
            // path, and the whole HUD is listed for hiding.
            screenshots.ScreenshotDir = Path.Combine(Application.persistentDataPath, "Screenshots");

            // Engine-typed fields nothing above set get blank placeholders; the toggle and button art
            // sets are optional and stay empty.
            var roots = new[] { templates.Root, cameraObject, game.gameObject, managers, canvasObject, screenshots.gameObject };
            // The roots include the templates' root and every object created here, covering
            // inactive children (the true argument).
            foreach (GameObject root in roots)
            {
                foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (!(behaviour is DCToggle) && !(behaviour is DCButton))
                    {
                        SceneKit.Fill(behaviour);
                    }
                }
            }
        }

        /// <summary>
        /// Names the child object after the component type, so the managers can be found by their
        /// type names.
        /// </summary>
        static T Manager<T>(GameObject managers) where T : Component
        {
            return SceneKit.Node<T>(typeof(T).Name, managers);
        }

        /// <summary>
        /// The curve goes from value 0 at time 0 to value 1 at time 1.
        /// </summary>
        static AnimationCurve Linear()
        {
            return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        }
    }
}
