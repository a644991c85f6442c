/*
 * Tracks lifetime resets against a target, checked each time a doomsday is reported.
 */
namespace Achievements
{
    using UnityEngine;

    public class AchievementLifetimeResets : AchievementData
    {
        public int TargetLifetimeResets;

        public AchievementLifetimeResets()
        {
            Type = AchievementType.LifetimeResets;
        }

        public override bool CheckProgress(AchievementManager manager, object parameter, out float progress)
        {
            // Both ints are cast first so the division is not integer division: 3 of 4 gives 0.75,
            // not 0.
            progress = (float)ClickerGameController.Instance.LifeTimeResets / (float)TargetLifetimeResets;

            if (progress >= 1.0f)
            {
                Complete = true;
            }

            return true;
        }
    }
}
