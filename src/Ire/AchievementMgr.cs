/*
 * Unlocks level-based achievements on the Google Play achievement service. A static table maps
 * each achievement id to the player level that earns it. Init fills the table, subscribes to the
 * service's events and requests the player's achievement list. When that list arrives, entries
 * already complete are dropped and any the current level already earns are submitted. OnLevelUp
 * unlocks further ones as the player levels, and entries leave the table once sent, so a later
 * level-up does not send them again.
 */
using System;
using System.Collections.Generic;

namespace Ire
{
    public class AchievementMgr
    {
        /// <summary>
        /// Achievement id to the minimum player level that earns it; shrinks as achievements are
        /// found complete or are unlocked.
        /// </summary>
        private static Dictionary<string, int> achievements = new Dictionary<string, int>();

        public static void Init()
        {
            // The table is filled before loading so the loaded-list handler can match ids against
            // it, and handlers are attached before LoadAchievements is requested.
            SetAchievements();

            GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;
            GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;
            GooglePlayManager.Instance.LoadAchievements();
        }

        private static void SetAchievements()
        {
            // Clearing first lets a repeated Init rebuild the full table without Add throwing on
            // duplicate keys.
            achievements.Clear();
            //name, Level
            achievements.Add("ACHIEVEMENT_ID_LEVEL_5", 5);
            achievements.Add("ACHIEVEMENT_ID_LEVEL_10", 10);
            achievements.Add("ACHIEVEMENT_ID_LEVEL_20", 20);
            achievements.Add("ACHIEVEMENT_ID_LEVEL_30", 30);
            achievements.Add("ACHIEVEMENT_ID_LEVEL_40", 40);
            achievements.Add("ACHIEVEMENT_ID_LEVEL_50", 50);
            achievements.Add("ACHIEVEMENT_ID_LEVEL_60", 60);
            achievements.Add("ACHIEVEMENT_ID_LEVEL_70", 70);
            achievements.Add("ACHIEVEMENT_ID_LEVEL_80", 80);
        }

        public static void OnLevelUp(int level)
        {
            // Unlocks at most one achievement per call: the first entry in enumeration order whose
            // level is reached. Removing it stops a later call from unlocking it again, and the
            // break leaves the loop right after the dictionary changes, before the enumerator
            // moves on. Example: at level 25 with all entries present, one call unlocks one of the
            // 5, 10 or 20 entries, and the others need later calls.
            foreach (KeyValuePair<string, int> item in achievements)
            {
                if (level >= item.Value)
                {
                    GooglePlayManager.Instance.UnlockAchievementById(item.Key);
                    achievements.Remove(item.Key);
                    break;
                }
            }
        }

        public static void ShowAchievements()
        {
            GooglePlayManager.Instance.ShowAchievementsUI();
        }

        public static void ResetAchievements()
        {
            GooglePlayManager.Instance.ResetAllAchievements();
        }

        private static void OnAchievementUpdated(GP_AchievementResult result)
        {
        }

        private static void OnAchievementsLoaded(GooglePlayResult result)
        {
            if (result.IsSucceeded)
            {
                // Achievements reported fully complete are dropped from the table; others are
                // submitted as complete if the current player level already meets their required
                // level, which covers levels gained before this load.
                foreach (GK_AchievementTemplate item in GameCenterManager.Achievements)
                {
                    if (item.Progress == 100.0f)
                    {
                        achievements.Remove(item.Id);
                    }
                    else
                    {
                        if (Player.Instance != null)
                        {
                            int level = Player.Instance.Level;
                            if (achievements.ContainsKey(item.Id) && level >= achievements[item.Id])
                            {
                                GameCenterManager.SubmitAchievement(100f, item.Id);
                                achievements.Remove(item.Id);
                            }
                        }
                    }
                }
            }

            // Unsubscribing here means only the first load result is handled.
            GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;
        }
    }
}
