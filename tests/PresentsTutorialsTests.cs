using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Achievements;
using Player;
using UnityEngine;
using Xunit;

public class PresentsTutorialsTests
{
    [Fact]
    public void PresentsSpawnByRoomsPayTheSheetCountSquashesAndTimeOut()
    {
        string log = GameSession.Logged(() =>
        {
            using (var game = new GameSession())
            {
                game.PlayIntro();
                ClickerGameController.Instance.AddCash(5e7);
                // 50 at a time: 253 in all starts Presents1 but not yet the doomsday unlock (280).
                game.Run("send HUD/BuyMultiplier OnClick", "send HUD/BuyMultiplier OnClick");
                BuyRooms(game, 0, 3);
                game.Run("send Room0/Purchased/BuyMoreButton OnPointerClick", "send Room1/Purchased/BuyMoreButton OnPointerClick",
                    "send HUD/BuyMultiplier OnClick", "send Venue1/Casino/ForSale/BuyButton OnPointerClick", "wait 1");
                BuyRooms(game, 3, 6);
                TutorialManager tutorials = TutorialManager.Instance;
                for (int i = 0; i < 8 && !tutorials.IsComplete(Tutorial.TutorialType.Presents1); i++)
                {
                    game.Run("send ContinueButton OnPointerClick", "wait 1");
                }
                Assert.True(tutorials.IsUnlocked(TutorialManager.Unlockable.PresentsWithCoins));

                // Six bought rooms at the sheet's 0.2 a room: two presents.
                game.Run("wait 1");
                FairiePresent[] presents = LivePresents();
                Assert.Equal(2, presents.Length);

                // Only coins are unlocked: the tap pays the sheet's 30 seconds of income.
                ClickerGameController controller = ClickerGameController.Instance;
                double before = controller.CurrentCashLerpTotal;
                double perSecond = LevelUpObjectManager.Instance.TotalValuePerSecondForAllGames();
                presents[0].OnTapPrize();
                Assert.Equal(perSecond * 30, controller.CurrentCashLerpTotal - before, 3);
                Assert.Equal(1, AchievementManager.Instance.NumCreaturesSquashed);
                Assert.Equal(Tutorial.TutorialType.Presents2, tutorials.CurrentTutorial.Type);

                // Left alone, the other one leaves once its time is up, and a new one takes the slot.
                game.Run("wait 21");
                Assert.True(presents[1] == null);
                Assert.Equal(1, AchievementManager.Instance.NumCreaturesSquashed);
                Assert.Equal(2, LivePresents().Length);

                // While the sheet's cash prize is zero no present comes, and none keeps its slot:
                // back at 30, the slots fill again.
                game.Run("wait 1");
                FairieManager.Instance.LoadFromParse(CashGranted(0));
                game.Run("wait 25");
                Assert.Empty(LivePresents());
                FairieManager.Instance.LoadFromParse(CashGranted(30));
                game.Run("wait 1");
                Assert.Equal(2, LivePresents().Length);
            }
        });
        Assert.Contains("Achievements: Achievement_SquashCreatures 4%", log);
    }

    [Fact]
    public void AchievementsReportEachAssetsPercentageOnTheirEvents()
    {
        string log = GameSession.Logged(() =>
        {
            using (var game = new GameSession())
            {
                game.PlayIntro();
                ClickerGameController.Instance.AddCash(1e7);
                game.Run("send HUD/BuyMultiplier OnClick", "send HUD/BuyMultiplier OnClick",
                    "send Room0/Unpurchased/BuyButton OnPointerClick", "wait 1");
                // Up to 200, gold: one of the venue's three rooms.
                for (int i = 0; i < 3; i++)
                {
                    game.Run("send Room0/Purchased/BuyMoreButton OnPointerClick", "wait 1");
                }
                game.Run("send Room1/Unpurchased/BuyButton OnPointerClick", "wait 10");

                AchievementData[] data = AchievementManager.Instance.Data;
                Assert.True(data.First(a => a.name == "BuyFiftyAtOnce").Complete);
                Assert.False(data.First(a => a.name == "AllRoomsGold").Complete);
            }
        });
        // A complete achievement is not checked again.
        Assert.Single(log.Split('\n'), line => line.Contains("Achievement_BuyFiftyAtOnce"));
        Assert.Contains("Achievements: Achievement_BuyFiftyAtOnce 100%", log);
        Assert.Contains("Achievements: Achievement_AllRoomsGold 0%", log);
        Assert.Contains("Achievements: Achievement_AllRoomsGold 33", log);
        Assert.Contains("Achievements: Achievement_EarnBillion 1", log);
    }

    [Fact]
    public void TutorialsStartOnTheirConditionUnlockTheirButtonsAndAreSaved()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            TutorialManager tutorials = TutorialManager.Instance;
            BuyRooms(game, 0, 1);
            Assert.Contains("You have cash to spare", game.Run("wait 20", "show Popups/Tutorial"));
            game.Run("send ContinueButton OnPointerClick", "wait 1");
            Assert.True(tutorials.IsComplete(Tutorial.TutorialType.UpgradeRoom1));

            DCToggle wheel = GameSession.Find<DCToggle>("WheelButton");
            Assert.False(wheel.interactable);
            ClickerGameController.Instance.AddCash(300);
            BuyRooms(game, 1, 3);
            Assert.Contains("Three games running", game.Run("show Popups/Tutorial"));
            game.Run("send ContinueButton OnPointerClick", "wait 1");
            Assert.True(tutorials.IsUnlocked(TutorialManager.Unlockable.PressureGaugeScreen));
            Assert.True(wheel.interactable);
            // The unlocked screen starts the tutorial that needs it.
            Assert.Contains("Spin the wheel", game.Run("send WheelButton OnPointerClick", "wait 2", "show Popups/Tutorial"));

            game.Run("focus off");
            game.Start();
            Assert.True(TutorialManager.Instance.IsComplete(Tutorial.TutorialType.UnlockPressureGauge));
            Assert.True(GameSession.Find<DCToggle>("WheelButton").interactable);
        }
    }

    [Fact]
    public void TutorialsWaitForWelcomeBackAndNeedTheirPrerequisites()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            TutorialManager tutorials = TutorialManager.Instance;
            BuyRooms(game, 0, 1);
            Assert.Contains("WelcomeBack", game.Run("wait 3", "focus off", "wait 1", "focus on", "wait 1", "show Popups"));
            game.Run("wait 20");
            Assert.Equal(Tutorial.TutorialType.UpgradeRoom1, tutorials.CurrentTutorial.Type);
            Assert.False(tutorials.Popup.gameObject.activeSelf);
            Assert.Contains("You have cash to spare", game.Run("send WelcomeBack/CloseButton OnPointerClick", "wait 2", "show Popups/Tutorial"));
            game.Run("send ContinueButton OnPointerClick", "wait 1");

            // The wheel opened by the debug unlock, before the tutorial that unlocks it: the wheel's
            // own tutorial does not start.
            string shown = game.Run("send Debug UnlockAll", "send WheelButton OnPointerClick", "wait 2", "show Popups");
            Assert.Contains("Gauge", shown);
            Assert.Null(tutorials.CurrentTutorial);
            Assert.False(tutorials.Popup.gameObject.activeSelf);
            Assert.False(tutorials.StartTutorial(Tutorial.TutorialType.UsePressureGauge));
        }
    }

    [Fact]
    public void CharactersShowTheirDefinitionsNodesAndPlayTheirVoiceLinesInOrder()
    {
        using (var game = new GameSession())
        {
            game.PlayIntro();
            string plain = game.Run("show Room0/Locator/Rig");
            Assert.Contains("Head", plain);
            Assert.DoesNotContain("Arms", plain);
            Assert.DoesNotContain("GasMask", plain);

            var builder = GameSession.Find<CharacterBuilder>("Room0/Locator/Rig");
            builder.Build(GameScene.Characters[0], CharacterEvolutionMappings.EvoState.Arms);
            string arms = game.Run("wait 1", "show Room0/Locator/Rig");
            Assert.Contains("Skin(Clone)", arms);
            Assert.Contains("Arms(Clone)", arms);
            Assert.DoesNotContain("Nose", arms);
            // From one glowing look to another the old glow copies go, not copied into the new ones.
            string antenna = game.Run("send Room0/Locator/Rig BuildEvolution Antenna", "wait 1", "show Room0/Locator/Rig");
            Assert.Single(Regex.Matches(antenna, @"Skin\(Clone\)"));
            // The evolution nodes alone: back to the plain look, the glow copies gone.
            string normal = game.Run("send Room0/Locator/Rig BuildEvolution Normal", "wait 1", "show Room0/Locator/Rig");
            Assert.DoesNotContain("Arms", normal);
            Assert.DoesNotContain("(Clone)", normal);
            Assert.Contains("Skin", normal);

            // A node missing from the rig is passed over; a sibling whose name begins with the last
            // node's name is found beside it, not under it.
            Transform head = builder.Root.Find("Body/Head");
            var ring = new GameObject("NoseRing");
            ring.transform.SetParent(head, false);
            var definition = ScriptableObject.CreateInstance<CharacterDefinition>();
            definition.ActiveNodes = new List<string> { "Rig", "Rig/Body", "Rig/Body/Head", "Rig/Body/Head/Visor", "Rig/Body/Head/Nose", "Rig/Body/Head/NoseRing" };
            builder.Build(definition);
            Assert.True(head.Find("Nose").gameObject.activeSelf);
            Assert.True(ring.activeSelf);
            Assert.False(head.Find("GasMask").gameObject.activeSelf);

            var played = new List<string>();
            for (int i = 0; i < 5; i++)
            {
                game.Run("send Room0/Locator/Rig/Body OnMouseDown");
                played.Add(SoundManager.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying && s.clip.name.StartsWith("Character0_")).clip.name);
                game.Run("wait 2");
            }
            // Two random lines, never the same twice running, then the set lines, then it starts over.
            Assert.StartsWith("Character0_vox_", played[0]);
            Assert.StartsWith("Character0_vox_", played[1]);
            Assert.NotEqual(played[0], played[1]);
            Assert.Equal(new[] { "Character0_line_0", "Character0_line_1" }, played.Skip(2).Take(2));
            Assert.StartsWith("Character0_vox_", played[4]);
        }
    }

    static List<object> CashGranted(double value)
    {
        return new List<object> { new Dictionary<string, object> { { "Fairie", "CashGranted" }, { "Value", value } } };
    }

    static void BuyRooms(GameSession game, int first, int end)
    {
        for (int room = first; room < end; room++)
        {
            // A room turns buyable on the frame after the cash arrives.
            game.Run("wait 1", "send Room" + room + "/Unpurchased/BuyButton OnPointerClick", "wait 1",
                "send Room" + room + "/EffectLocator/UnlockEffectTemplate(Clone)/Effect OnUnlockEvent", "wait 1");
        }
    }

    /// <summary>
    /// The presents still out, not those playing their way off.
    /// </summary>
    static FairiePresent[] LivePresents()
    {
        return UnityEngine.Object.FindObjectsOfType<FairiePresent>().Where(p => p.GetComponent<UnityEngine.UI.Button>().interactable).ToArray();
    }

}
