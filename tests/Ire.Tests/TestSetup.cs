using System;
using System.Collections.Generic;
using System.IO;
using Ire;
using IrePlayer;

// The engine stand-in is static (one world per process): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs of the Player on a fresh save folder, and saves as a played game leaves them (written with the game's SaveDataMgr).</summary>
static class Saves
{
    public static string NewDir() => Path.Combine(Path.GetTempPath(), "ire-" + Guid.NewGuid().ToString("N"));

    /// <summary>The Player started on that save folder, its first second run.</summary>
    public static Runner StartAt(string dir)
    {
        var runner = new Runner();
        runner.Start(dir);
        runner.Run("wait 1");
        return runner;
    }

    /// <summary>A save with the first quest cleared, changed by <paramref name="more"/>; then the title's Continue.
    /// The log of the run so far is in <paramref name="log"/>.</summary>
    public static Runner Continue(out string log, Action more = null)
    {
        var dir = NewDir();
        StartAt(dir);
        Player.Instance.Initialize();
        SaveDataMgr.WriteUserData("CurQuestAct", 1);
        SaveDataMgr.WriteUserData("CurQuestLevel", 0);
        SaveDataMgr.WriteUserData("UserQuestClear", Util.ObjectToByteArray(new Dictionary<long, int> { { 200011, 3 } }));
        more?.Invoke();
        SaveDataMgr.SaveUserData();
        var runner = new Runner();
        log = runner.Start(dir) + runner.Run("wait 1") + runner.Run("click m_controlContinue") + runner.Run("wait 1");
        return runner;
    }

    public static Runner Continue(Action more = null) => Continue(out _, more);

    public static void SaveInventory() => SaveDataMgr.WriteUserData("UserInventory", Util.ObjectToByteArray(Player.Instance.InvenMgr));

    public static T Saved<T>(string key) { SaveDataMgr.LoadUserData(key, out T v); return v; }
}
