using System;

/*
    This class is a singleton object that can be instantiated to notify the crash reporter.
    On instantiation, if no other instance of the DebugManager class is found, a GameObject is created
    with the name on the GameObject and the DebugManager instance is marked to not be destroyed
    when additional Unity scenes are loaded.
*/

using UnityEngine;

public class DebugManager : MonoBehaviour
{
    /// <summary>
    /// The GameObject lookup in Instance depends on this exact name, and Awake renames the object
    /// to it.
    /// </summary>
    const string kName = "ProDebug.DebugManager";

    static DebugManager mInstance;

    public class CrashEventArgs : System.EventArgs
    {
        public string message;
        public string stackTrace;

        public CrashEventArgs(string inMessage, string inStackTrace)
        {
            message = inMessage;
            stackTrace = inStackTrace;
        }
    }

    public event EventHandler CrashReporterUIShown;
    public event EventHandler CrashReporterUIDismissed;

    public static DebugManager Instance
    {
        get
        {
            // A scene object named kName that carries the component is reused first. A new one is
            // created only when none is found, so two objects with this name could still exist if
            // one lacks the component.
            if(null == mInstance)
            {
                GameObject object_instance = GameObject.Find(kName);
                DebugManager manager = null != object_instance ? object_instance.GetComponent<DebugManager>() : null;
                if(null != manager)
                {
                    mInstance = manager;
                }
                else
                {
                    GameObject debug_manager = new GameObject(kName);
                    // AddComponent runs Awake right away, which renames the object and makes it
                    // persist across scene loads.
                    mInstance = debug_manager.AddComponent<DebugManager>();
                }
            }
            return mInstance;
        }
    }

    void Awake()
    {
        // GUI layout is turned off to skip the layout pass in OnGUI.
        useGUILayout = false;
        name = kName;
        // Passing the component keeps the whole GameObject alive across scene loads.
        DontDestroyOnLoad(this);
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Writes the report to the debug log, raises CrashReporterUIShown and shows the report until
    /// its button is clicked, which raises CrashReporterUIDismissed. A report that comes while one
    /// is shown is logged and replaces it without raising the event again.
    /// </summary>
    public void NotifyCrashReporter(string message, string stackTrace)
    {
        DebugLogger.instance.LogLine("CRASH: " + message);
        DebugLogger.instance.LogLine(stackTrace);

        bool wasShown = null != mReport;
        mReport = new CrashEventArgs(message, stackTrace);
        if (!wasShown && null != CrashReporterUIShown)
        {
            CrashReporterUIShown(this, mReport);
        }
    }

    void OnGUI()
    {
        if (null != mReport)
        {
            GUI.Label(new Rect(0.0f, 0.0f, Screen.width, Screen.height - 64.0f), mReport.message + "\n" + mReport.stackTrace);
            if (GUI.Button(new Rect(0.0f, Screen.height - 64.0f, Screen.width, 64.0f), kDismissLabel))
            {
                CrashEventArgs report = mReport;
                mReport = null;
                if (null != CrashReporterUIDismissed)
                {
                    CrashReporterUIDismissed(this, report);
                }
            }
        }
    }

    const string kDismissLabel = "Dismiss crash report";
    CrashEventArgs mReport;

    string URIEncodeString(string inString)
    {
        // Spaces and control characters become %-codes first, so EscapeURL escapes the '%' again.
        // For example " " becomes "%2520".
        return WWW.EscapeURL(inString.Replace(" ", "%20").Replace("\t", "%09").Replace("\n", "%0A").Replace("\r", "%0D"));
    }
}
