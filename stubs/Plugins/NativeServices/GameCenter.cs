// Stand-in for the iOS Native plug-in's Game Center achievements: not connected, no achievements loaded.
using System.Collections.Generic;
using UnityEngine;

public class GK_AchievementTemplate
{
    public string Id = "";
    public float Progress;
}

public static class GameCenterManager
{
    static readonly List<GK_AchievementTemplate> achievements = new List<GK_AchievementTemplate>();
    public static List<GK_AchievementTemplate> Achievements { get { return achievements; } }

    public static void SubmitAchievement(float percent, string achievementId)
    {
        Debug.Log("[GameCenterManager] SubmitAchievement " + achievementId + " " + percent + "%: not connected");
    }
}
