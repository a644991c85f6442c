/*
 * Measures the investor manager's current investor total against a target and marks itself
 * complete once the fraction reaches one.
 */
namespace Achievements
{
    using UnityEngine;

    public class AchievementInvestorCount : AchievementData
    {
        public double TargetInvestorCount;

        public AchievementInvestorCount()
        {
            Type = AchievementType.InvestorCount;
        }

        public override bool CheckProgress(AchievementManager manager, object parameter, out float progress)
        {
            double portion = InvestorManager.Instance.CurrentInvestorTotal / TargetInvestorCount;
            // The division runs in double and is narrowed to float only afterwards, so large
            // totals keep their precision in the ratio.
            progress = (float)portion;

            if (progress >= 1.0f)
            {
                Complete = true;
            }

            return true;
        }
    }
}
