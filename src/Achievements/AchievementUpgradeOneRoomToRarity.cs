/*
 * Completes once any single level-up object has reached a target rarity, with no partial progress
 * in between.
 */
namespace Achievements
{
    using System.Collections.Generic;

    using UnityEngine;

    public class AchievementUpgradeOneRoomToRarity : AchievementData
    {
        public ClickerConstants.Rarity Rarity;

        public AchievementUpgradeOneRoomToRarity()
        {
            Type = AchievementType.UpgradeOneRoomToRarity;
        }

        public override bool CheckProgress(AchievementManager manager, object parameter, out float progress)
        {
            // Get the level-up objects and iterate over them
            progress = 0;

            List<LevelupObjectController> controllers = LevelUpObjectManager.Instance.objectControllers;
            for (int i = 0; i < controllers.Count; ++i)
            {
                // Rarities are compared by their numeric enum values, so this relies on the enum
                // listing them from lowest to highest.
                if ((int)controllers[i].CurrentGameLevel.rarity >= (int)Rarity)
                {
                    progress = 1.0f;
                    Complete = true;
                    return true;
                }
            }

            // No match returns false, so the manager reports nothing rather than zero.
            return false;
        }
    }
}
