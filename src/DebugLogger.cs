using System.IO;
using System.Text;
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

    /// <summary>
    /// The log file in persistentDataPath is started afresh; when it cannot be opened the lines are
    /// still kept in memory.
    /// </summary>
    public DebugLogger()
    {
        try
        {
            mWriter = new StreamWriter(Path.Combine(Application.persistentDataPath, kDebugLogFileName), false, Encoding.UTF8, kLogBufferSize);
        }
        catch (System.Exception)
        {
            mWriter = null;
        }
    }

    /// <summary>
    /// Keeps the line and writes it through the file buffer, which reaches the disk when it fills,
    /// when the contents are read and when logging halts. Ignored after HaltLogging.
    /// </summary>
    public void LogLine(string message)
    {
        if (mHalted)
        {
            return;
        }

        mContents.AppendLine(message);
        if (null != mWriter)
        {
            mWriter.WriteLine(message);
        }
    }

    public string GetDebugLogContents()
    {
        // Every line LogLine has kept, one per line; the file is brought up to date as well.
        string debugLogContents = mContents.ToString();

        if (null != mWriter)
        {
            mWriter.Flush();
        }

        return debugLogContents;
    }

    /// <summary>
    /// Flushes and closes the file; later lines are dropped, and the kept contents stay readable.
    /// </summary>
    public void HaltLogging()
    {
        mHalted = true;
        if (null != mWriter)
        {
            mWriter.Dispose();
            mWriter = null;
        }
    }

    public const string kDebugLogFileName = "debug.txt";
    private const int kLogBufferSize = 4096;

    private static DebugLogger gInstance = null;

    private readonly StringBuilder mContents = new StringBuilder();
    private StreamWriter mWriter;
    private bool mHalted;
}
