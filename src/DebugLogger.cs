using UnityEngine;

public class DebugLogger
{
    /// <summary>
    /// Created lazily on first access. The check is not locked, so the first access should happen
    /// from a single thread.
    /// </summary>
    public static DebugLogger instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = new DebugLogger();
            }

            return gInstance;
        }
    }

    public void LogLine(string message)
    {
    }

    public string GetDebugLogContents()
    {
        // Always returns an empty string, whatever LogLine has been given.
        string debugLogContents = string.Empty;

        return debugLogContents;
    }

    public void HaltLogging()
    {
    }

    public const string kDebugLogFileName = "debug.txt";
    private const int kLogBufferSize = 4096;

    private static DebugLogger gInstance = null;
}
