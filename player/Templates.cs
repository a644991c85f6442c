/*
 * Build makes one Templates object whose fields each hold a template node under Root, already
 * carrying the components, child nodes and references its scripts read. PurchaseEffect must exist
 * before the two cells, which both point at it. Venues and RoomsPerVenue size the per-venue and
 * per-room arrays. VenueBuilder takes the star effect, room info popup, environments and overlays
 * from here for every venue and room it builds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The prefabs of the "Game" scene: built once under an inactive holder, so that they never run
    /// themselves while their copies come out active, as copies of a prefab do.
    /// </summary>
    public sealed class Templates
    {
        /// <summary>
        /// Venues sizes Environments, the present's per-venue looks and each overlay's child list;
        /// RoomsPerVenue sizes Overlays and, in VenueBuilder, the number of rooms per venue.
        /// </summary>
        public const int Venues = 3;
        public const int RoomsPerVenue = 3;

        public GameObject Root;
        public GameObject UnlockEffect;
        public GameObject[] UpgradeEffects;
        public GameObject StarEffect;
        public GameObject PurchaseEffect;
        public GameObject PerkCell;
        public GameObject MutantCell;
        public GameObject Present;
        public GameObject[] Particles;
        public GameObject NUFApocalypse;
        public GameObject[] Apocalypses;
        public GameObject RoomInfoPopup;
        public EnvironmentSelector.EnvironmentLayers[] Environments;
        public GameObject[] Overlays;
        public GameObject LanguageDebug;

        public static Templates Build()
        {
            var t = new Templates();
            t.Root = SceneKit.Node("Templates", (Transform)null, false);

            // The unlock effect is built exactly like an upgrade effect, fixed to Bronze.
            t.UnlockEffect = RoomEffect(t.Root, "UnlockEffectTemplate", ClickerConstants.Rarity.Bronze);
            // Sized by Rarity.Count, so the loop gives index i to the rarity whose value is i, and
            // UpgradeEffects[(int)rarity] finds that rarity's effect; names come from the enum
            // text, so Gold gives GoldUpgradeEffectTemplate.
            t.UpgradeEffects = new GameObject[(int)ClickerConstants.Rarity.Count];
            for (int i = 0; i < t.UpgradeEffects.Length; i++)
            {
                var rarity = (ClickerConstants.Rarity)i;
                t.UpgradeEffects[i] = RoomEffect(t.Root, rarity + "UpgradeEffectTemplate", rarity);
            }

            t.StarEffect = SceneKit.Node("StarEffectTemplate", t.Root);
            t.StarEffect.AddComponent<ParticleSystem>();

            // Built before the cells because PerkCell and MutantCell both store this same object.
            t.PurchaseEffect = SceneKit.Node("PurchaseEffectTemplate", t.Root);
            t.PurchaseEffect.AddComponent<ParticleSystem>();

            t.PerkCell = Cell<DCUpgradeObjectController>(t.Root, "PerkCellTemplate", t.PurchaseEffect);
            t.MutantCell = Cell<DCInvestorObjectController>(t.Root, "MutantCellTemplate", t.PurchaseEffect);

            t.Present = BuildPresent(t.Root);
            // The three entries differ only in node name; each one carries all three particle
            // systems.
            t.Particles = new[]
            {
                Particle(t.Root, "CashParticleTemplate"),
                Particle(t.Root, "SharesParticleTemplate"),
                Particle(t.Root, "GoldParticleTemplate"),
            };

            // The NUF apocalypse is kept out of the Apocalypses array; it shares the siren with
            // the meteor, while the outbreak plays the alarm.
            t.NUFApocalypse = Apocalypse(t.Root, "NUFApocalypseTemplate", ClickerSound.siren);
            t.Apocalypses = new[]
            {
                Apocalypse(t.Root, "MeteorApocalypseTemplate", ClickerSound.siren),
                Apocalypse(t.Root, "OutbreakApocalypseTemplate", ClickerSound.alarm),
            };

            t.RoomInfoPopup = SceneKit.Node("RoomInfoPopupTemplate", t.Root);
            var info = t.RoomInfoPopup.AddComponent<RoomInfoPopup>();
            info.Animation = SceneKit.Clips(t.RoomInfoPopup, "forcetouch_box_enter", "forcetouch_box_exit");
            info.SpeedModifier = SceneKit.Label("SpeedModifier", t.RoomInfoPopup);
            info.ProfitMultiplier = SceneKit.Label("ProfitMultiplier", t.RoomInfoPopup);

            // Entry i holds the background and foreground named for venue i.
            t.Environments = new EnvironmentSelector.EnvironmentLayers[Venues];
            for (int i = 0; i < Venues; i++)
            {
                t.Environments[i] = new EnvironmentSelector.EnvironmentLayers
                {
                    Background = Background(t.Root, "Venue" + i + "BackgroundTemplate"),
                    Foreground = SceneKit.Node("Venue" + i + "ForegroundTemplate", t.Root),
                };
                // The SpriteRenderer is added after the initializer, which can only assign fields.
                t.Environments[i].Foreground.AddComponent<SpriteRenderer>();
            }

            // Overlay i serves room position i within a venue and holds Venues VenueOverlay
            // children, one per venue, so with 3 and 3 there are nine overlay nodes in all.
            t.Overlays = new GameObject[RoomsPerVenue];
            for (int i = 0; i < RoomsPerVenue; i++)
            {
                t.Overlays[i] = SceneKit.Node("Room" + i + "OverlayTemplate", t.Root);
                var overlay = t.Overlays[i].AddComponent<EnvironmentOverlay>();
                overlay.Overlays = SceneKit.Nodes("VenueOverlay", t.Overlays[i], Venues);
            }

            t.LanguageDebug = SceneKit.Node("LanguageDebugTemplate", t.Root);
            SceneKit.Label("Language", t.LanguageDebug);

            return t;
        }

        /// <summary>
        /// A room effect: the unit that moves and is destroyed, with the animated effect on its child.
        /// </summary>
        static GameObject RoomEffect(GameObject root, string name, ClickerConstants.Rarity rarity)
        {
            var unit = SceneKit.Node(name, root);
            var effect = SceneKit.Node<RoomPurchaseEffect>("Effect", unit);
            // The rarity is set on the child effect, not on the unit that is returned.
            effect.Rarity = rarity;
            effect.gameObject.AddComponent<Animator>();
            return unit;
        }

        /// <summary>
        /// A list cell: labels, icon and buy button, with the effect its purchase spawns.
        /// </summary>
        static GameObject Cell<T>(GameObject root, string name, GameObject purchaseEffect) where T : DCListObjectController
        {
            // T picks the cell script; the labels, icon and button laid out below are the same for
            // every T.
            var go = SceneKit.Node(name, root);
            var cell = go.AddComponent<T>();
            cell.NameLabel = SceneKit.Label("Name", go);
            cell.DescriptionLabel = SceneKit.Label("Description", go);
            cell.IconImage = SceneKit.Node<Image>("Icon", go);
            // Tapping the buy button calls the cell's own OnPurchaseCell, and the cost label is a
            // child of the button so it moves with it.
            cell.PurchaseButton = SceneKit.ButtonNode("BuyButton", go, cell.OnPurchaseCell);
            cell.CostLabels = new[] { SceneKit.Label("Cost", cell.PurchaseButton.gameObject) };
            cell.PurchaseEffect = purchaseEffect;
            return go;
        }

        /// <summary>
        /// Builds the present: a Visuals node with a body sprite and one look per venue, a
        /// particles locator, walk and death clips, and a button on the root whose click calls
        /// OnTapPrize.
        /// </summary>
        static GameObject BuildPresent(GameObject root)
        {
            var go = SceneKit.Node("PresentTemplate", root);
            var present = go.AddComponent<FairiePresent>();
            present.Visuals = SceneKit.Node("Visuals", go);
            SceneKit.Node<SpriteRenderer>("Body", present.Visuals);
            present.ParticlesLocator = SceneKit.Node("ParticlesLocator", go).transform;
            present.EnvironmentVisuals = new FairiePresent.EnvironmentVisual[Venues];
            for (int i = 0; i < Venues; i++)
            {
                // Each look is made with the false flag, as Root is, and SectorIndex i ties it to
                // venue i.
                var look = SceneKit.Node("Venue" + i + "Look", present.Visuals, false);
                look.AddComponent<SpriteRenderer>();
                present.EnvironmentVisuals[i] = new FairiePresent.EnvironmentVisual { SectorIndex = i, Visuals = new[] { look } };
            }
            present.WalkAnimation = "present_walk";
            present.DeathAnimation = "present_death";
            // Clips receives the strings stored in WalkAnimation and DeathAnimation, so the clip
            // names and the fields cannot differ.
            present.Animation = SceneKit.Clips(go, present.WalkAnimation, present.DeathAnimation);
            go.AddComponent<Button>().onClick.AddListener(present.OnTapPrize);
            return go;
        }

        /// <summary>
        /// Every particle template carries cash, share and gold systems, an Amount label and a
        /// DestroyAfterTimer.
        /// </summary>
        static GameObject Particle(GameObject root, string name)
        {
            var go = SceneKit.Node(name, root);
            var particles = go.AddComponent<FairieParticles>();
            particles.cashParticle = SceneKit.Node<ParticleSystem>("CashParticle", go);
            particles.shareParticle = SceneKit.Node<ParticleSystem>("ShareParticle", go);
            particles.goldParticle = SceneKit.Node<ParticleSystem>("GoldParticle", go);
            SceneKit.Label("Amount", go);
            go.AddComponent<DestroyAfterTimer>();
            return go;
        }

        static GameObject Apocalypse(GameObject root, string name, ClickerSound sound)
        {
            var go = SceneKit.Node(name, root);
            go.AddComponent<ApocalypseEffect>();
            go.AddComponent<Animator>();
            // The sound is set on a child Sound node, not on the apocalypse root.
            SceneKit.Node<AnimationSoundEvent>("Sound", go).sound = sound;
            return go;
        }

        /// <summary>
        /// A background carries its sprite, an EnvironmentAnimation using its own Animator with
        /// environment_idle as the default, and a Sky child whose AnimateUV drives a UITexture on
        /// that same child.
        /// </summary>
        static GameObject Background(GameObject root, string name)
        {
            var go = SceneKit.Node(name, root);
            go.AddComponent<SpriteRenderer>();
            var animation = go.AddComponent<EnvironmentAnimation>();
            animation.Animator = go.AddComponent<Animator>();
            animation.DefaultAnimation = "environment_idle";
            var sky = SceneKit.Node("Sky", go);
            sky.AddComponent<AnimateUV>().xTexture = sky.AddComponent<UITexture>();
            return go;
        }
    }
}
