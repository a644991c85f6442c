/*
 * Defines the base shape of a data-driven achievement and one concrete kind that measures squashed
 * creatures against a target. Each subclass fixes its Type in its constructor, and the manager
 * calls CheckProgress only for incomplete entries whose Type matches the event it is handling.
 */
namespace Achievements
{
    using UnityEngine;

    public class AchievementCreaturesSquashed : AchievementData
    {
        public int TargetNumCreaturesSquashed;

        public AchievementCreaturesSquashed()
        {
            Type = AchievementType.CreaturesSquashed;
        }

        public override bool CheckProgress(AchievementManager manager, object parameter, out float progress)
        {
            // The count is kept by the manager rather than here; 15 squashed against a target of
            // 20 gives 0.75.
            progress = (float)manager.NumCreaturesSquashed / (float)TargetNumCreaturesSquashed;

            if (progress >= 1.0f)
            {
                Complete = true;
            }

            return true;
        }
    }

    public abstract class AchievementData : ScriptableObject
    {
        public enum AchievementType
        {
            UpgradeAllRoomsToRarity, // Param is rarity
            UpgradeOneRoomToRarity, // Param is rarity
            UnlockRoomWithPurchaseMultiplier, // Param is multiplier
            InvestorCount,
            LifetimeEarnings,
            LifetimeResets,
            CreaturesSquashed
        };

        public string AchievementID;

        public AchievementType Type { get; protected set; }
        public bool Complete { get; protected set; }

        public abstract bool CheckProgress(AchievementManager manager, object parameter, out float progress);
    }
}
