using System;
using UnityEngine;
using System.Diagnostics;
using UnityObject = UnityEngine.Object;

/// <summary>
/// Static wrapper that shadows UnityEngine.Debug for code in the global namespace. Every logging
/// and drawing method is marked Conditional("DEBUG"), so calls to them, and the evaluation of their
/// arguments, are removed when DEBUG is not defined.
/// </summary>
public class Debug
{
/********************************************************************************/
// Wrapper for UnityEngine.Debug
/********************************************************************************/
// Prefixes
    public static string LogPrefix = "LOG: ";
    /// <summary>
    /// Prefix and postfix strings for each message kind, put around every message of that kind.
    /// </summary>
    public static string LogPostfix = String.Empty;

    public static string WarningPrefix = "WARNING: ";
    public static string WarningPostfix = String.Empty;
    
    public static string ErrorPrefix = "ERROR: ";
    public static string ErrorPostfix = String.Empty;
    
    public static string AssertPrefix = "ASSERT: ";
    public static string AssertPostfix = String.Empty;
    
    public static string ExceptionPrefix = "EXCEPTION: ";
    public static string ExceptionPostfix = String.Empty;
    
// Stack Trace Toggles
    public static bool LogStackTraceEnabled;
    /// <summary>
    /// Stack traces are off by default for logs, warnings and errors, and on by default for
    /// exceptions and asserts. When on, the caller's stack trace follows the message.
    /// </summary>
    public static bool WarningStackTraceEnabled;
    public static bool ErrorStackTraceEnabled;
    public static bool ExceptionStackTraceEnabled = true;
    public static bool AssertStackTraceEnabled = true;
    
// Event Handlers
    public static event EventHandler<DebugEventArgs> OnLog;
    /// <summary>
    /// Raised after each message of that kind has been forwarded to UnityEngine.Debug.
    /// </summary>
    public static event EventHandler<DebugEventArgs> OnWarning;
    public static event EventHandler<DebugEventArgs> OnError;
    public static event EventHandler<DebugEventArgs> OnException;
    public static event EventHandler<DebugEventArgs> OnAssertionFail;
// Initialize
    [Conditional("DEBUG")]
    public static void Initialize(eDebugPreset preset)
    {
    }
    
    /// <summary>
    /// Like Initialize, this body is empty, so Initialize and Dispose do not need to be called as a
    /// pair.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Dispose()
    {
    }
// Wrapped static methods and properties
    public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }
    /// <summary>
    /// Unlike the logging methods, these two properties are not conditional and forward straight to
    /// UnityEngine.Debug in every build.
    /// </summary>
    public static bool developerConsoleVisible { get { return UnityEngine.Debug.developerConsoleVisible; } set { UnityEngine.Debug.developerConsoleVisible = value; } }
    
    [Conditional("DEBUG")]
    public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, AssertPrefix, "Assertion failed", AssertPostfix, AssertStackTraceEnabled, null, OnAssertionFail); }

    /// <summary>
    /// The message string is built at the call site in DEBUG builds even when the condition holds
    /// and nothing is logged.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Assert(bool condition, string message)
    {
        if (!condition) Write(LogType.Assert, AssertPrefix, message, AssertPostfix, AssertStackTraceEnabled, null, OnAssertionFail);
    }
    
    [Conditional("DEBUG")]
    public static void Break() { UnityEngine.Debug.Break(); }

    [Conditional("DEBUG")]
    public static void DebugBreak() { UnityEngine.Debug.DebugBreak(); }
    
    [Conditional("DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depth_test) { UnityEngine.Debug.DrawLine(start, end, color, duration, depth_test); }

    [Conditional("DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color)                    { UnityEngine.Debug.DrawLine(start, end, color); }

    [Conditional("DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)    { UnityEngine.Debug.DrawLine(start, end, color, duration); }

    [Conditional("DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end)                                 { UnityEngine.Debug.DrawLine(start, end); }
    
    [Conditional("DEBUG")]
    public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration, bool depth_test) { UnityEngine.Debug.DrawRay(start, direction, color, duration, depth_test); }

    [Conditional("DEBUG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { UnityEngine.Debug.DrawRay(start, dir, color, duration); }

    [Conditional("DEBUG")]
    public static void DrawRay(Vector3 start, Vector3 direction, Color color) { UnityEngine.Debug.DrawRay(start, direction, color); }
                     
    [Conditional("DEBUG")]                                                       
    public static void DrawRay(Vector3 start, Vector3 direction) { UnityEngine.Debug.DrawRay(start, direction); }
                     
    [Conditional("DEBUG")]
    public static void Log(object message) {
        Write(LogType.Log, LogPrefix, message, LogPostfix, LogStackTraceEnabled, null, OnLog);
    }
    
    /// <summary>
    /// The blank line between the attribute and the method is harmless; the attribute still applies
    /// to this overload.
    /// </summary>
    [Conditional("DEBUG")]

    public static void Log(object message, UnityObject context) {
        Write(LogType.Log, LogPrefix, message, LogPostfix, LogStackTraceEnabled, context, OnLog);
    }
    
    [Conditional("DEBUG")]
    public static void LogError(object message) {
        Write(LogType.Error, ErrorPrefix, message, ErrorPostfix, ErrorStackTraceEnabled, null, OnError);
    }
    
    [Conditional("DEBUG")]
    public static void LogError(object message, UnityObject context) {
        Write(LogType.Error, ErrorPrefix, message, ErrorPostfix, ErrorStackTraceEnabled, context, OnError);
    }
    
    [Conditional("DEBUG")]
    public static void LogWarning(object message) {
        Write(LogType.Warning, WarningPrefix, message, WarningPostfix, WarningStackTraceEnabled, null, OnWarning);
    }
    
    [Conditional("DEBUG")]
    public static void LogWarning(object message, UnityObject context) {
        Write(LogType.Warning, WarningPrefix, message, WarningPostfix, WarningStackTraceEnabled, context, OnWarning);
    }
    
    /// <summary>
    /// The exception's own text (type, message and where it was thrown) is the message.
    /// </summary>
    [Conditional("DEBUG")]
    public static void LogException(Exception e) {
        Write(LogType.Exception, ExceptionPrefix, e, ExceptionPostfix, ExceptionStackTraceEnabled, null, OnException);
    }
    
    [Conditional("DEBUG")]  
    public static void LogException(Exception e, UnityObject context) {
        Write(LogType.Exception, ExceptionPrefix, e, ExceptionPostfix, ExceptionStackTraceEnabled, context, OnException);
    }

    /// <summary>
    /// Forwards prefix + message + postfix (and the caller's stack trace when asked) to
    /// UnityEngine.Debug as its kind, then raises that kind's event with the same text.
    /// </summary>
    private static void Write(LogType type, string prefix, object message, string postfix, bool stackTraceEnabled, UnityObject context, EventHandler<DebugEventArgs> handler)
    {
        // Frames 0 and 1 are this method and the public wrapper; the trace starts at their caller.
        string stackTrace = stackTraceEnabled ? new StackTrace(2, true).ToString().TrimEnd() : String.Empty;
        string text = prefix + (null != message ? message.ToString() : "Null") + postfix + (stackTraceEnabled ? Environment.NewLine + stackTrace : String.Empty);
        switch (type)
        {
            case LogType.Log:       UnityEngine.Debug.Log(text, context); break;
            case LogType.Warning:   UnityEngine.Debug.LogWarning(text, context); break;
            case LogType.Assert:    UnityEngine.Debug.LogAssertion(text); break;
            default:                UnityEngine.Debug.LogError(text, context); break;
        }

        if (null != handler)
        {
            handler(null, new DebugEventArgs(type, message, text, stackTrace, context));
        }
    }

    /********************************************************************************/
    // Various non-interface methods
    /********************************************************************************/

    [Conditional("DEBUG")]
    public static void ClearDeveloperConsole() { UnityEngine.Debug.ClearDeveloperConsole(); }

    /********************************************************************************/
    // Enumerations
    /********************************************************************************/
    
    public enum eDebugPreset
    {
        /// <summary>
        /// The explicit values keep numbering stable if members are reordered or stored by value.
        /// </summary>
        UnityDefault    = 0,
        ProDebug        = 1,
        None            = 2
    }
}
