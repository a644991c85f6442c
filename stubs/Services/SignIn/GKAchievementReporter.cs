// Stand-in for the achievements service: each report is written to the log.
using UnityEngine;

public static class GKAchievementReporter
{
    public static void ReportAchievement(string identifier, float percentComplete, bool showBanner)
    {
        Debug.Log("Achievements: " + identifier + " " + percentComplete + "%");
    }
}
