using UnityEngine;

/// <summary>
/// Reports achievements through Social and counts those reported during the current run.
/// </summary>
public static class AchievementsController
{
    private static int achievementsInGameCounter;

    public static void ReportAchievement(string id)
    {
        achievementsInGameCounter++;

        Social.ReportProgress(id, 100.0, success => Debug.Log(success ? "Reported achievement " + id : "Failed to report achievement " + id));
    }

    public static void ResetAchievementsInGameCounter()
    {
        achievementsInGameCounter = 0;
    }
}
