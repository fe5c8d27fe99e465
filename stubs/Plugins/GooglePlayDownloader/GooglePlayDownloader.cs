// Stand-in for the Google Play OBB downloader plug-in: a standalone player has no expansion files.
using UnityEngine;

public static class GooglePlayDownloader
{
    /// <summary>No expansion-file folder exists off Android.</summary>
    public static string GetExpansionFilePath() { return null; }

    /// <summary>No main OBB exists off Android.</summary>
    public static string GetMainOBBPath(string expansionFilePath) { return null; }

    public static void FetchOBB() { Debug.Log("[GooglePlayDownloader] FetchOBB: no expansion files on this platform"); }
}
