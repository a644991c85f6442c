/*
 * Build makes one venue node sized to the screen and adds the Sector and its helper components. It
 * lays out the background, casino page and foreground, fills the casino's room list with
 * RoomsPerVenue rooms and hands the shared templates to the EnvironmentSelector. BuildCasino makes
 * the page, BuildRoom wires each room's views, buttons and popup, and BuildLocator builds the
 * room's props and its character rig from asset paths. Rooms take global numbers from firstRoom
 * for their names, while their index within the venue is stored on the Room and picks its
 * character.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// One venue of the main screen: a Sector with its scenery, its venue page and its rooms.
    /// </summary>
    public static class VenueBuilder
    {
        /// <summary>
        /// One colour per rarity, given to both the text swap and the outline swap of every room
        /// title through the SetColours overloads.
        /// </summary>
        static readonly Color Bronze = new Color(0.80f, 0.50f, 0.20f);
        static readonly Color Silver = new Color(0.75f, 0.75f, 0.78f);
        static readonly Color Gold = new Color(1.00f, 0.84f, 0.00f);
        static readonly Color Platinum = new Color(0.90f, 0.95f, 1.00f);

        /// <summary>
        /// Builds venue index under parent; its rooms are numbered on from firstRoom.
        /// </summary>
        public static Sector Build(int index, GameObject parent, int firstRoom, Templates templates, RectTransform screen)
        {
            // The transform is cast to RectTransform on the next line, which throws
            // InvalidCastException unless Node gives the venue a RectTransform.
            var go = SceneKit.Node("Venue" + index, parent);
            ((RectTransform)go.transform).sizeDelta = screen.sizeDelta;
            var sector = go.AddComponent<Sector>();
            var builder = go.AddComponent<SectorBuilder>();
            var selector = go.AddComponent<EnvironmentSelector>();
            var layers = go.AddComponent<EnvironmentLayers>();
            var dimensions = go.AddComponent<ProportionalDimensions>();
            dimensions.Parent = screen;
            dimensions.Proportion = Vector2.one;

            // Made in this order, so that among these siblings the casino page lies between the
            // background and foreground locators handed to the selector.
            var background = SceneKit.Node("Background", go).transform;
            var casino = BuildCasino(go);
            var foreground = SceneKit.Node("Foreground", go).transform;

            sector.Builder = builder;
            sector.CasinoController = casino;
            sector.PresentLocator = SceneKit.Node("Presents", go).transform;
            sector.PresentParticlesContainer = SceneKit.Node("PresentParticles", go).transform;
            layers.Background = background;
            layers.Foreground = foreground;

            // Rooms go under casino.grid, the Rooms node inside the scroll; with firstRoom 3 they
            // are named Room3, Room4 and Room5, keep indexes 0 to 2 and sit at local y 600, 0 and
            // -600.
            builder.Rooms = new List<Room>();
            for (int i = 0; i < Templates.RoomsPerVenue; i++)
            {
                var room = BuildRoom(firstRoom + i, i, casino.grid, sector, templates);
                room.transform.localPosition = new Vector3(0f, 600f - 600f * i, 0f);
                builder.Rooms.Add(room);
            }

            // The selector gets every venue's layers and every room's overlay template, together
            // with the locators made above and the sector as its root.
            selector.Templates = templates.Environments;
            selector.RootNode = sector;
            selector.BackgroundLocator = background;
            selector.ForegroundLocators = new[] { foreground };
            selector.OverlayTemplates = templates.Overlays;
            return sector;
        }

        /// <summary>
        /// The venue page: its rooms once bought, its price while it is the next one to buy, a lock
        /// before that.
        /// </summary>
        static CasinoController BuildCasino(GameObject venue)
        {
            var go = SceneKit.Node("Casino", venue);
            var casino = go.AddComponent<CasinoController>();

            casino.PurchasedContainer = SceneKit.Node("Purchased", go);
            var scroll = SceneKit.Node<SproingyScrollRect>("Scroll", casino.PurchasedContainer);
            var rooms = SceneKit.Node("Rooms", scroll.gameObject);
            rooms.AddComponent<VerticalLayoutGroup>();
            // The Rooms node is both the scroll content and casino.grid, so rooms added to the
            // grid scroll with the page.
            scroll.content = (RectTransform)rooms.transform;
            casino.grid = rooms;

            casino.PurchasableVisibleContainer = SceneKit.Node("ForSale", go);
            // Names and Costs are single-entry arrays; the cost label is a child of the buy
            // button, whose click calls OnCasinoPurchase.
            casino.Names = new[] { SceneKit.Label("Name", casino.PurchasableVisibleContainer) };
            casino.Description = SceneKit.Label("Description", casino.PurchasableVisibleContainer);
            casino.EnvironmentImage = SceneKit.Node<Image>("Picture", casino.PurchasableVisibleContainer);
            casino.PurchaseButton = SceneKit.ButtonNode("BuyButton", casino.PurchasableVisibleContainer, casino.OnCasinoPurchase);
            casino.Costs = new[] { SceneKit.Label("Cost", casino.PurchaseButton.gameObject) };

            casino.PurchasableInvisibleContainer = SceneKit.Node("Locked", go);
            SceneKit.Node<Image>("Lock", casino.PurchasableInvisibleContainer);
            return casino;
        }

        /// <summary>
        /// number only names the node; index is stored on the Room and passed to BuildLocator,
        /// where it picks the character.
        /// </summary>
        static Room BuildRoom(int number, int index, GameObject parent, Sector sector, Templates templates)
        {
            var go = SceneKit.Node("Room" + number, parent);
            var room = go.AddComponent<Room>();
            var controller = go.AddComponent<LevelupObjectController>();
            var cull = go.AddComponent<RoomCullIfOffscreen>();
            var touch = go.AddComponent<ForceTouchable>();

            room.Controller = controller;
            room.AnimatorUI = go.AddComponent<Animator>();
            // m_sector and m_roomIndex are set through SceneKit.Set by name; the compiler does not
            // check these strings against the Room fields.
            SceneKit.Set(room, "m_sector", sector);
            SceneKit.Set(room, "m_roomIndex", index);

            var title = SceneKit.Label("Title", go);
            title.gameObject.AddComponent<Outline>();
            // The text swap is set up in one line and fetched again for its colours, while the
            // outline swap keeps a variable; both get the room as Controller and the same four
            // colours.
            title.gameObject.AddComponent<RarityTextColourSwap>().Controller = room;
            var outline = title.gameObject.AddComponent<RarityOutlineColourSwap>();
            outline.Controller = room;
            SetColours(title.GetComponent<RarityTextColourSwap>());
            SetColours(outline);
            var frame = SceneKit.Node<RarityImageSwap>("Frame", go);
            frame.Controller = room;
            frame.BronzeImage = SceneKit.SpriteAsset("room_frame_bronze");
            frame.SilverImage = SceneKit.SpriteAsset("room_frame_silver");
            frame.GoldImage = SceneKit.SpriteAsset("room_frame_gold");
            frame.PlatinumImage = SceneKit.SpriteAsset("room_frame_platinum");
            controller.titleLabels = new[] { title };

            room.Locator = BuildLocator(go, index);
            cull.Nodes = new[] { room.Locator.gameObject };
            room.EnvironmentOverlay = SceneKit.Node("Overlay", go).transform;

            var purchased = SceneKit.Node("Purchased", go);
            controller.purchasedView = purchased;
            controller.timerSliders = new[] { SceneKit.Node<Image>("Timer", purchased), SceneKit.Node<Image>("TimerFast", purchased) };
            controller.timerLabel = SceneKit.Label("TimeLeft", purchased);
            controller.purchasedCountLabel = SceneKit.Label("Count", purchased);
            controller.purchasedValueLabel = SceneKit.Label("Value", purchased);
            controller.purchasedBuyMoreItems = SceneKit.ButtonNode("BuyMoreButton", purchased, controller.OnPurchaseMore);
            controller.purchasedPriceLabel = new[] { SceneKit.Label("Price", controller.purchasedBuyMoreItems.gameObject) };
            controller.expSlider = SceneKit.Node<Image>("Experience", purchased);
            var stars = SceneKit.Node("Stars", purchased);
            // Five star nodes, each given a PipUpgradeVFXLocator child; the star effect template
            // is kept on the controller alongside them.
            controller.stars = SceneKit.Nodes("Star", stars, 5);
            foreach (GameObject star in controller.stars)
            {
                SceneKit.Node("PipUpgradeVFXLocator", star);
            }
            controller.starEffectTemplate = templates.StarEffect;
            controller.speedIncreaseObject = SceneKit.Node("SpeedUp", purchased, false);
            SceneKit.Label("SpeedUpLabel", controller.speedIncreaseObject, "Speed x2");

            var unpurchased = SceneKit.Node("Unpurchased", go);
            controller.unpurchasedView = unpurchased;
            // An unbought room buys through OnPurchaseCell and a bought one buys more through
            // OnPurchaseMore; each price label is a child of its button.
            controller.unpurchasedBuyItems = SceneKit.ButtonNode("BuyButton", unpurchased, controller.OnPurchaseCell);
            controller.unpurchasedCostLabel = new[] { SceneKit.Label("Cost", controller.unpurchasedBuyItems.gameObject) };

            controller.effectLocator = SceneKit.Node("EffectLocator", go);

            var info = SceneKit.Node<RoomInfoPopupLocator>("InfoLocator", go);
            info.Controller = controller;
            info.PopupTemplate = templates.RoomInfoPopup;
            // ForceTouchTrigger is not added here, so it must already be on the room once
            // ForceTouchable is; otherwise GetComponent gives null and the next line throws
            // NullReferenceException. Pressing shows the info popup and releasing hides it.
            var trigger = touch.GetComponent<ForceTouchTrigger>();
            trigger.OnMouseDown.AddListener(info.ShowPopup);
            trigger.OnMouseUp.AddListener(info.HidePopup);
            return room;
        }

        /// <summary>
        /// The room's scene content: its animator, its props and its character, built in its plain
        /// look from the character asset of its place in the venue.
        /// </summary>
        static Transform BuildLocator(GameObject room, int index)
        {
            var go = SceneKit.Node("Locator", room);
            go.AddComponent<Animator>();

            var props = go.AddComponent<RoomProps>();
            // Props switch by rarity: Bronze shows the crates, Silver the crates and machines,
            // Gold the machines, and Platinum the machines and the statue.
            props.Props = new[]
            {
                new RoomProps.Prop { Object = SceneKit.Node("Crates", go), ActiveOnBronze = true, ActiveOnSilver = true },
                new RoomProps.Prop { Object = SceneKit.Node("Machines", go), ActiveOnSilver = true, ActiveOnGold = true, ActiveOnPlatinum = true },
                new RoomProps.Prop { Object = SceneKit.Node("Statue", go), ActiveOnPlatinum = true },
            };

            var character = SceneKit.Node("Rig", go);
            var builder = character.AddComponent<CharacterBuilder>();
            var audio = character.AddComponent<CharacterAudio>();
            audio.MaxNumRandomClips = 2;
            var mappings = character.AddComponent<CharacterEvolutionMappings>();

            // The definitions' node paths start at the rig object itself.
            var nodes = new Dictionary<string, GameObject> { { Assets.RigNodes[0], character } };
            // Entry 0 is the rig itself; each later path is split at its last slash, so
            // Rig/Body/Skin gives a node named Skin under the node stored for Rig/Body. A parent
            // must come earlier in RigNodes or the lookup throws KeyNotFoundException, and a path
            // with no slash makes Substring throw.
            for (int i = 1; i < Assets.RigNodes.Length; i++)
            {
                string path = Assets.RigNodes[i];
                int slash = path.LastIndexOf('/');
                var node = SceneKit.Node(path.Substring(slash + 1), nodes[path.Substring(0, slash)]);
                node.AddComponent<SpriteRenderer>();
                nodes[path] = node;
            }
            builder.Root = character.transform;
            builder.GlowSortingLayer = "Characters";
            builder.GlowSortingOrder = 10;
            // Skin and Arms are tagged as glowable; Unity throws if this tag is not defined in the
            // project.
            nodes["Rig/Body/Skin"].tag = CharacterBuilder.CharacterGlowableTag;
            nodes["Rig/Body/Arms"].tag = CharacterBuilder.CharacterGlowableTag;

            // Tapping the character plays its voice lines.
            nodes["Rig/Body"].AddComponent<BoxCollider>();
            nodes["Rig/Body"].AddComponent<Touchable3D>().OnClick.AddListener(audio.OnClick);

            // Each EvoState with an extra node adds one entry whose only true flag is the one for
            // that state; for GasMask, only ActiveOnGasMask is set. States for which ExtraNode
            // returns null add nothing, and every extra node must be among the rig paths.
            foreach (CharacterEvolutionMappings.EvoState state in System.Enum.GetValues(typeof(CharacterEvolutionMappings.EvoState)))
            {
                string extra = Assets.ExtraNode(state);
                if (extra != null)
                {
                    mappings.EvolutionNodes.Add(new CharacterEvolutionMappings.EvoNode
                    {
                        Node = nodes[extra],
                        Context = extra,
                        ActiveOnGasMask = state == CharacterEvolutionMappings.EvoState.GasMask,
                        ActiveOnAntenna = state == CharacterEvolutionMappings.EvoState.Antenna,
                        ActiveOnNose = state == CharacterEvolutionMappings.EvoState.Nose,
                        ActiveOnArms = state == CharacterEvolutionMappings.EvoState.Arms,
                    });
                }
            }

            // Built in the Normal state only after the mappings are filled; index runs from 0 to
            // RoomsPerVenue - 1, so GameScene.Characters needs at least that many entries.
            builder.Build(GameScene.Characters[index], CharacterEvolutionMappings.EvoState.Normal);

            var animation = character.AddComponent<CharacterAnimation>();
            // The default and upgrade clips are looked up by the same names just given to Clips.
            animation.Animation = SceneKit.Clips(character, "character_idle", "character_upgrade");
            animation.DefaultClip = animation.Animation.GetClip("character_idle");
            animation.UpgradeClip = animation.Animation.GetClip("character_upgrade");
            return go.transform;
        }

        /// <summary>
        /// There are two overloads with the same body because the text and outline swaps are passed
        /// as different types.
        /// </summary>
        static void SetColours(RarityTextColourSwap swap)
        {
            swap.BronzeColour = Bronze;
            swap.SilverColour = Silver;
            swap.GoldColour = Gold;
            swap.PlatinumColour = Platinum;
        }

        static void SetColours(RarityOutlineColourSwap swap)
        {
            swap.BronzeColour = Bronze;
            swap.SilverColour = Silver;
            swap.GoldColour = Gold;
            swap.PlatinumColour = Platinum;
        }
    }
}
