/*
 * Compares the game controller's lifetime earnings with a target as a fraction; the manager polls
 * this on a timer rather than on an event.
 */
namespace Achievements
{
    using UnityEngine;

    public class AchievementLifetimeEarnings : AchievementData
    {
        public double TargetLifetimeEarnings;

        public AchievementLifetimeEarnings()
        {
            Type = AchievementType.LifetimeEarnings;
        }

        public override bool CheckProgress(AchievementManager manager, object parameter, out float progress)
        {
            double portion = ClickerGameController.Instance.LifeTimeEarnings / TargetLifetimeEarnings;
            // Earnings of 5000 against a target of 4000 give 1.25, which completes it.
            progress = (float)portion;

            if (progress >= 1.0f)
            {
                Complete = true;
            }

            return true;
        }

    }
}
