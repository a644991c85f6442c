/*
 * Builds in code the ScriptableObject assets that the game scene's managers read: tutorials linked
 * by prerequisites and screen unlocks, achievement definitions with their targets, music events,
 * the sound clip table, character rigs with one definition per evolution state, and user configs.
 * Every factory creates new instances on each call, so two calls give two unrelated sets of
 * objects. All audio comes from SceneKit.AudioAsset, with a name built from a prefix or suffix and
 * a key. RigNodes, ExtraNode and CharacterAsset share one rule: each evolution state turns on at
 * most one rig node, matched by its exact path string.
 */
using System.Collections.Generic;
using Achievements;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The data assets the "Game" scene refers to, in their plainest working form.
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// One tutorial a type. The new-user flow starts with the doomsday pair; every later one needs
        /// it, and each screen's tutorials need the one that unlocked the screen.
        /// </summary>
        public static List<Tutorial> Tutorials()
        {
            // byType lets Needs and Unlocks find a tutorial by its type after the loop, and the
            // list keeps the order in which the tutorials are returned.
            var byType = new Dictionary<Tutorial.TutorialType, Tutorial>();
            var tutorials = new List<Tutorial>();
            // Each enum value gets a tutorial here, so a new TutorialType value gets one
            // automatically, with the ViewAllText trigger, one text part, and no prerequisites or
            // unlocks unless the calls below add them.
            foreach (Tutorial.TutorialType type in System.Enum.GetValues(typeof(Tutorial.TutorialType)))
            {
                var tutorial = ScriptableObject.CreateInstance<Tutorial>();
                // For CauseDoomsday this gives the asset name "TutorialCauseDoomsday", and the
                // ObjectID and the text key "Tutorial_CauseDoomsday".
                tutorial.name = "Tutorial" + type;
                tutorial.ObjectID = "Tutorial_" + type;
                tutorial.Type = type;
                tutorial.CompletionTrigger = Tutorial.CompletionType.ViewAllText;
                tutorial.Parts.Add(new Tutorial.TutorialPart { TextKey = "Tutorial_" + type });
                byType[type] = tutorial;
                tutorials.Add(tutorial);
            }

            // Pressing the red button ends the first tutorial, not its last text.
            byType[Tutorial.TutorialType.CauseDoomsday].CompletionTrigger = Tutorial.CompletionType.Custom;

            // Only direct prerequisites are stored, and chains form through them: UpgradeRoom2
            // needs UpgradeRoom1, which needs DoomsdayIntro, which needs CauseDoomsday.
            // CauseDoomsday is never given a prerequisite, so it is the only root. These calls
            // only append, so their order among themselves does not matter.
            Needs(byType, Tutorial.TutorialType.DoomsdayIntro, Tutorial.TutorialType.CauseDoomsday);
            Needs(byType, Tutorial.TutorialType.FirstRoom, Tutorial.TutorialType.DoomsdayIntro);
            Needs(byType, Tutorial.TutorialType.UpgradeRoom1, Tutorial.TutorialType.DoomsdayIntro);
            Needs(byType, Tutorial.TutorialType.UpgradeRoom2, Tutorial.TutorialType.UpgradeRoom1);
            Needs(byType, Tutorial.TutorialType.UnlockPressureGauge, Tutorial.TutorialType.DoomsdayIntro);
            Needs(byType, Tutorial.TutorialType.UsePressureGauge, Tutorial.TutorialType.UnlockPressureGauge);
            Needs(byType, Tutorial.TutorialType.EnableNotifications, Tutorial.TutorialType.UsePressureGauge);
            Needs(byType, Tutorial.TutorialType.UnlockUpgrades, Tutorial.TutorialType.DoomsdayIntro);
            Needs(byType, Tutorial.TutorialType.Presents1, Tutorial.TutorialType.DoomsdayIntro);
            Needs(byType, Tutorial.TutorialType.Presents2, Tutorial.TutorialType.Presents1);
            Needs(byType, Tutorial.TutorialType.UnlockDoomsday, Tutorial.TutorialType.DoomsdayIntro);
            Needs(byType, Tutorial.TutorialType.UseDoomsday, Tutorial.TutorialType.UnlockDoomsday);
            Needs(byType, Tutorial.TutorialType.UnlockShop, Tutorial.TutorialType.UseDoomsday);
            Needs(byType, Tutorial.TutorialType.UnlockEnvironment, Tutorial.TutorialType.DoomsdayIntro);
            Needs(byType, Tutorial.TutorialType.Sale, Tutorial.TutorialType.UnlockShop);
            Needs(byType, Tutorial.TutorialType.NotEnoughHumans, Tutorial.TutorialType.DoomsdayIntro);

            // Unlocks replaces the whole array, so a second call for the same type would drop the
            // first unlockable. Tutorials not named here keep whatever Unlockables a new Tutorial
            // starts with.
            Unlocks(byType, Tutorial.TutorialType.UnlockPressureGauge, TutorialManager.Unlockable.PressureGaugeScreen);
            Unlocks(byType, Tutorial.TutorialType.UnlockUpgrades, TutorialManager.Unlockable.UpgradesScreen);
            Unlocks(byType, Tutorial.TutorialType.Presents1, TutorialManager.Unlockable.PresentsWithCoins);
            Unlocks(byType, Tutorial.TutorialType.Presents2, TutorialManager.Unlockable.PresentsWithShares);
            Unlocks(byType, Tutorial.TutorialType.UnlockDoomsday, TutorialManager.Unlockable.DoomsdayScreen);
            Unlocks(byType, Tutorial.TutorialType.UseDoomsday, TutorialManager.Unlockable.PresentsWithGold);
            Unlocks(byType, Tutorial.TutorialType.UnlockShop, TutorialManager.Unlockable.ShopScreen);
            Unlocks(byType, Tutorial.TutorialType.UnlockEnvironment, TutorialManager.Unlockable.Enviroments);
            // The list is in enum order, not prerequisite order.
            return tutorials;
        }

        /// <summary>
        /// The prerequisite added is the same instance that sits in the returned list, not a copy.
        /// Calling this twice with the same pair adds it twice.
        /// </summary>
        static void Needs(Dictionary<Tutorial.TutorialType, Tutorial> byType, Tutorial.TutorialType type, Tutorial.TutorialType prerequisite)
        {
            byType[type].PreRequisites.Add(byType[prerequisite]);
        }

        /// <summary>
        /// The unlockable is wrapped in a one-element array, and that array replaces any array
        /// already set.
        /// </summary>
        static void Unlocks(Dictionary<Tutorial.TutorialType, Tutorial> byType, Tutorial.TutorialType type, TutorialManager.Unlockable unlockable)
        {
            byType[type].Unlockables = new[] { unlockable };
        }

        /// <summary>
        /// Seven achievements, each a different AchievementData subclass with a single target field
        /// set after creation. The returned array keeps the order shown here.
        /// </summary>
        public static AchievementData[] Achievements()
        {
            var squashed = Achievement<AchievementCreaturesSquashed>("SquashCreatures");
            squashed.TargetNumCreaturesSquashed = 25;
            var investors = Achievement<AchievementInvestorCount>("GatherMutants");
            investors.TargetInvestorCount = 100;
            var earnings = Achievement<AchievementLifetimeEarnings>("EarnBillion");
            // 1e9 is a double literal equal to 1,000,000,000, the amount the "EarnBillion" id
            // refers to.
            earnings.TargetLifetimeEarnings = 1e9;
            var resets = Achievement<AchievementLifetimeResets>("CauseDoomsdays");
            resets.TargetLifetimeResets = 5;
            var bulk = Achievement<AchievementUnlockRoomWithPurchaseMultiplier>("BuyFiftyAtOnce");
            bulk.PurchaseMultiplier = 50;
            var allRooms = Achievement<AchievementUpgradeAllRoomsToRarity>("AllRoomsGold");
            allRooms.Rarity = ClickerConstants.Rarity.Gold;
            var oneRoom = Achievement<AchievementUpgradeOneRoomToRarity>("OneRoomPlatinum");
            oneRoom.Rarity = ClickerConstants.Rarity.Platinum;
            return new AchievementData[] { squashed, investors, earnings, resets, bulk, allRooms, oneRoom };
        }

        /// <summary>
        /// Creates the concrete subclass, so callers can set that subclass's own fields without a
        /// cast. For "SquashCreatures" the asset name is "SquashCreatures" and the AchievementID is
        /// "Achievement_SquashCreatures".
        /// </summary>
        static T Achievement<T>(string id) where T : AchievementData
        {
            var achievement = ScriptableObject.CreateInstance<T>();
            achievement.name = id;
            achievement.AchievementID = "Achievement_" + id;
            return achievement;
        }

        /// <summary>
        /// The music events: the three main themes take turns, so they do not loop; the screen themes
        /// loop, and their closing stings do not.
        /// </summary>
        public static MusicList Music()
        {
            // The object initializer fills each named slot of a new MusicList. Each event looks up
            // the audio asset that has the same name as the event.
            return new MusicList
            {
                Main0 = MusicEvent("music_main_0", false),
                Main1 = MusicEvent("music_main_1", false),
                Main2 = MusicEvent("music_main_2", false),
                Button = MusicEvent("music_button", true),
                ButtonPost = MusicEvent("music_button_post", false),
                Wheel = MusicEvent("music_wheel", true),
                WheelPost = MusicEvent("music_wheel_post", false),
            };
        }

        /// <summary>
        /// The event's asset name and its audio lookup key are the same string, so "music_wheel"
        /// plays the clip found under "music_wheel".
        /// </summary>
        static AudioEvent MusicEvent(string name, bool loop)
        {
            var audioEvent = ScriptableObject.CreateInstance<AudioEvent>();
            audioEvent.name = name;
            audioEvent.Sample = SceneKit.AudioAsset(name);
            audioEvent.Loop = loop;
            return audioEvent;
        }

        /// <summary>
        /// One clip a sound, at the index of its ClickerSound value.
        /// </summary>
        public static AudioClip[] Sounds()
        {
            // Slot i holds the clip for the i-th name, which lines up with the ClickerSound value
            // only when the values run 0, 1, 2… without gaps. For example, a name X with value 2
            // fills clips[2] from "sfx_X".
            var names = System.Enum.GetNames(typeof(ClickerSound));
            var clips = new AudioClip[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                clips[i] = SceneKit.AudioAsset("sfx_" + names[i]);
            }
            return clips;
        }

        /// <summary>
        /// A character rig's node paths, the rig object itself first; each evolution state adds its
        /// node to the plain look.
        /// </summary>
        public static readonly string[] RigNodes = { "Rig", "Rig/Body", "Rig/Body/Skin", "Rig/Body/Head", "Rig/Body/Head/GasMask", "Rig/Body/Head/Antenna", "Rig/Body/Head/Nose", "Rig/Body/Arms" };

        /// <summary>
        /// Creates one CharacterDefinition per evolution state, then one EvoNode per optional rig
        /// node, then names the idle clip and loads the voice clips. All of them derive their names
        /// from the name passed in.
        /// </summary>
        public static Character CharacterAsset(string name)
        {
            var character = ScriptableObject.CreateInstance<Character>();
            character.name = name;

            // The array has one slot per state and is filled by (int)state, so the states must be
            // numbered 0 to count-1 or the assignment below fails.
            var states = System.Enum.GetValues(typeof(CharacterEvolutionMappings.EvoState));
            character.Definitions = new CharacterDefinition[states.Length];
            foreach (CharacterEvolutionMappings.EvoState state in states)
            {
                var definition = ScriptableObject.CreateInstance<CharacterDefinition>();
                definition.name = name + state;
                definition.Name = name + state;
                definition.EvoState = state;
                // These four base nodes are the first four entries of RigNodes. The GasMask
                // definition, for example, ends up with five nodes, the last being
                // "Rig/Body/Head/GasMask". A state for which ExtraNode returns null keeps only the
                // four.
                definition.ActiveNodes = new List<string> { "Rig", "Rig/Body", "Rig/Body/Skin", "Rig/Body/Head" };
                string extra = ExtraNode(state);
                if (extra != null)
                {
                    definition.ActiveNodes.Add(extra);
                }
                character.Definitions[(int)state] = definition;
            }

            // Starting at 4 skips the base nodes that are always on. Each of the remaining four
            // paths gets flags that are true only for the state that adds it, so
            // "Rig/Body/Head/Nose" has ActiveOnNose set and the other three flags false.
            for (int i = 4; i < RigNodes.Length; i++)
            {
                character.EvolutionData.Add(new Character.EvoNode
                {
                    Context = RigNodes[i],
                    ActiveOnGasMask = RigNodes[i] == ExtraNode(CharacterEvolutionMappings.EvoState.GasMask),
                    ActiveOnAntenna = RigNodes[i] == ExtraNode(CharacterEvolutionMappings.EvoState.Antenna),
                    ActiveOnNose = RigNodes[i] == ExtraNode(CharacterEvolutionMappings.EvoState.Nose),
                    ActiveOnArms = RigNodes[i] == ExtraNode(CharacterEvolutionMappings.EvoState.Arms),
                });
            }

            // The clip is only named ("Character0_idle" for "Character0") and holds no curves.
            character.Animation = new AnimationClip { name = name + "_idle" };
            // For "Character0" the clips come from "Character0_vox_0" to "Character0_vox_2" and
            // from "Character0_line_0" and "Character0_line_1".
            character.RandomVoiceClips = new[] { SceneKit.AudioAsset(name + "_vox_0"), SceneKit.AudioAsset(name + "_vox_1"), SceneKit.AudioAsset(name + "_vox_2") };
            character.SetVoiceClips = new[] { SceneKit.AudioAsset(name + "_line_0"), SceneKit.AudioAsset(name + "_line_1") };
            return character;
        }

        /// <summary>
        /// Maps the four evolved states to their rig paths and every other state to null, meaning
        /// no extra node. The strings must match RigNodes exactly, because CharacterAsset compares
        /// them with ==.
        /// </summary>
        public static string ExtraNode(CharacterEvolutionMappings.EvoState state)
        {
            switch (state)
            {
                case CharacterEvolutionMappings.EvoState.GasMask:
                    return "Rig/Body/Head/GasMask";
                case CharacterEvolutionMappings.EvoState.Antenna:
                    return "Rig/Body/Head/Antenna";
                case CharacterEvolutionMappings.EvoState.Nose:
                    return "Rig/Body/Head/Nose";
                case CharacterEvolutionMappings.EvoState.Arms:
                    return "Rig/Body/Arms";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The same name is used both as the asset name and as the Username.
        /// </summary>
        public static UserConfig UserConfigAsset(string name, bool skipTutorial)
        {
            var config = ScriptableObject.CreateInstance<UserConfig>();
            config.name = name;
            config.Username = name;
            config.SkipTutorial = skipTutorial;
            return config;
        }
    }
}
