namespace Achievements
{
    using System.Collections.Generic;

    using UnityEngine;

    public class AchievementUpgradeAllRoomsToRarity : AchievementData
    {
        /// <summary>
        /// Compared by its integer value, so the enum must be declared in ascending order of
        /// rarity.
        /// </summary>
        public ClickerConstants.Rarity Rarity;

        public AchievementUpgradeAllRoomsToRarity()
        {
            Type = AchievementType.UpgradeAllRoomsToRarity;
        }

        public override bool CheckProgress(AchievementManager manager, object parameter, out float progress)
        {
            progress = 0;

            // Get the rooms, and iterate over them
            List<CasinoController> controllers = LevelUpObjectManager.Instance.listControllers;
            for (int i = 0; i < controllers.Count; ++i)
            {
                CasinoController room = controllers[i];

                // Get the level-up objects and iterate over them
                int count = 0;
                for (int j = 0; j < room.Items.Count; ++j)
                {
                    LevelupObjectController item = room.Items[j] as LevelupObjectController;

                    // Count those that are purchased and upgraded enough
                    if (item != null && item.IsPurchased && (int)item.CurrentGameLevel.rarity >= (int)Rarity)
                    {
                        ++count;
                    }
                }

                // Get the room portion of our progress
                float portion = (float)count / room.Items.Count;

                // Take the max of all the rooms
                progress = Mathf.Max(progress, portion);
            }

            // Mark as complete
            if (progress >= 1.0f)
            {
                Complete = true;
            }

            return true;
        }
    }
}
