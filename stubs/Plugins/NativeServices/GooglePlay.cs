// Stand-in for the Android Native / Google Play Games plug-in: sign-in, achievements and saved games, all "not connected".
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayResult
{
    public GooglePlayResult(bool succeeded, string message) { IsSucceeded = succeeded; Message = message; }
    public bool IsSucceeded { get; private set; }
    public string Message { get; private set; }
    internal static GooglePlayResult NotConnected() { return new GooglePlayResult(false, GooglePlayConnection.NotConnectedMessage); }
}

public class GP_AchievementResult : GooglePlayResult
{
    public GP_AchievementResult(string achievementId, bool succeeded, string message) : base(succeeded, message) { this.achievementId = achievementId; }
    public string achievementId { get; private set; }
}

public class GP_Snapshot
{
    public byte[] bytes;
}

public class GP_SnapshotMeta
{
    public string Title = "";
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_SpanshotLoadResult(bool succeeded, string message, GP_Snapshot snapshot) : base(succeeded, message) { Snapshot = snapshot; }
    public GP_Snapshot Snapshot { get; private set; }
}

/// <summary>The Google Play sign-in: there is no Play Games service here, so it stays disconnected.</summary>
public class GooglePlayConnection
{
    public const string NotConnectedMessage = "not connected";
    static readonly GooglePlayConnection instance = new GooglePlayConnection();
    public static GooglePlayConnection Instance { get { return instance; } }
    public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

    public void Connect()
    {
        State = GPConnectionState.STATE_CONNECTING;
        Debug.Log("[GooglePlayConnection] Connect: " + NotConnectedMessage);
        // The state flips back to disconnected before Connect returns, so callers never see
        // STATE_CONNECTING; the plug-in stays connecting until sign-in finishes.
        State = GPConnectionState.STATE_DISCONNECTED;
    }
}

/// <summary>Google Play achievements: every request answers not connected.</summary>
public class GooglePlayManager
{
    static readonly GooglePlayManager instance = new GooglePlayManager();
    public static GooglePlayManager Instance { get { return instance; } }
    public static event Action<GP_AchievementResult> ActionAchievementUpdated;
    public static event Action<GooglePlayResult> ActionAchievementsLoaded;

    public void LoadAchievements()
    {
        Debug.Log("[GooglePlayManager] LoadAchievements: " + GooglePlayConnection.NotConnectedMessage);
        // The failure result reaches subscribers synchronously, inside this call, not later as the
        // plug-in's callback would.
        if (ActionAchievementsLoaded != null) ActionAchievementsLoaded(GooglePlayResult.NotConnected());
    }

    public void UnlockAchievementById(string achievementId)
    {
        Debug.Log("[GooglePlayManager] UnlockAchievement " + achievementId + ": " + GooglePlayConnection.NotConnectedMessage);
        if (ActionAchievementUpdated != null) ActionAchievementUpdated(new GP_AchievementResult(achievementId, false, GooglePlayConnection.NotConnectedMessage));
    }

    /// <summary>
    /// Only logs here; the plug-in opens the Play Games achievements screen.
    /// </summary>
    public void ShowAchievementsUI() { Debug.Log("[GooglePlayManager] ShowAchievementsUI: " + GooglePlayConnection.NotConnectedMessage); }
    /// <summary>
    /// Only logs; no achievement is reset.
    /// </summary>
    public void ResetAllAchievements() { Debug.Log("[GooglePlayManager] ResetAllAchievements: " + GooglePlayConnection.NotConnectedMessage); }
}

/// <summary>Google Play saved games (snapshots): loads and saves fail, not connected.</summary>
public class GooglePlaySavedGamesManager
{
    static readonly GooglePlaySavedGamesManager instance = new GooglePlaySavedGamesManager();
    public static GooglePlaySavedGamesManager Instance { get { return instance; } }
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;

    readonly List<GP_SnapshotMeta> saves = new List<GP_SnapshotMeta>();
    /// <summary>
    /// Nothing ever fills this list here, so it stays empty, even after LoadAvailableSavedGames.
    /// </summary>
    public List<GP_SnapshotMeta> AvailableGameSaves { get { return saves; } }

    public void LoadAvailableSavedGames()
    {
        Debug.Log("[GooglePlaySavedGamesManager] LoadAvailableSavedGames: " + GooglePlayConnection.NotConnectedMessage);
        if (ActionAvailableGameSavesLoaded != null) ActionAvailableGameSavesLoaded(GooglePlayResult.NotConnected());
    }

    public void LoadSpanshotByName(string name)
    {
        Debug.Log("[GooglePlaySavedGamesManager] Load snapshot " + name + ": " + GooglePlayConnection.NotConnectedMessage);
        // A failed load hands subscribers a null Snapshot, so a handler that reads it without
        // checking IsSucceeded first gets a null reference.
        if (ActionGameSaveLoaded != null) ActionGameSaveLoaded(new GP_SpanshotLoadResult(false, GooglePlayConnection.NotConnectedMessage, null));
    }

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] spanshotData, long PlayedTime)
    {
        Debug.Log("[GooglePlaySavedGamesManager] Save snapshot " + name + ": " + GooglePlayConnection.NotConnectedMessage);
        if (ActionGameSaveResult != null) ActionGameSaveResult(new GP_SpanshotLoadResult(false, GooglePlayConnection.NotConnectedMessage, null));
    }
}

/// <summary>The plug-in's status-bar text (debug display): kept, and logged when set.</summary>
public static class SA_StatusBar
{
    static string current = "";
    public static string text { get { return current; } set { current = value ?? ""; Debug.Log("[SA_StatusBar] " + current); } }
}
