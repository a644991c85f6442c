/*
 * Completes the moment a room is bought with one specific purchase multiplier.
 */
namespace Achievements
{
    using UnityEngine;

    public class AchievementUnlockRoomWithPurchaseMultiplier : AchievementData
    {
        public int PurchaseMultiplier;

        public AchievementUnlockRoomWithPurchaseMultiplier()
        {
            Type = AchievementType.UnlockRoomWithPurchaseMultiplier;
        }

        public override bool CheckProgress(AchievementManager manager, object parameter, out float progress)
        {
            progress = 0;
            // The parameter must be a boxed int; OnRoomBought supplies the multiplier.
            int multiplier = (int)parameter;

            if (multiplier == PurchaseMultiplier)
            {
                progress = 1.0f;
                Complete = true;
                return true;
            }

            // Other multipliers report nothing, leaving the achievement open.
            return false;
        }
    }
}
