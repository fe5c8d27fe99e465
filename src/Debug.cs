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
    /// Prefix and postfix strings for each message kind. No method shown reads them, so changing
    /// them has no visible effect here.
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
    /// exceptions and asserts.
    /// </summary>
    public static bool WarningStackTraceEnabled;
    public static bool ErrorStackTraceEnabled;
    public static bool ExceptionStackTraceEnabled = true;
    public static bool AssertStackTraceEnabled = true;
    
// Event Handlers
    public static event EventHandler<DebugEventArgs> OnLog;
    /// <summary>
    /// These events are declared but never raised by the methods shown.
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
    public static void Assert(bool condition) { }

    /// <summary>
    /// The message string is still built at the call site in DEBUG builds even though the body
    /// ignores it.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Assert(bool condition, string message)
    {
    }
    
    [Conditional("DEBUG")]
    public static void Break() { }

    [Conditional("DEBUG")]
    public static void DebugBreak() { }
    
    [Conditional("DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depth_test) { }

    [Conditional("DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color)                    { }

    [Conditional("DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)    { }

    [Conditional("DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end)                                 { }
    
    [Conditional("DEBUG")]
    public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration, bool depth_test) { }

    [Conditional("DEBUG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

    [Conditional("DEBUG")]
    public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
                     
    [Conditional("DEBUG")]                                                       
    public static void DrawRay(Vector3 start, Vector3 direction) { }
                     
    [Conditional("DEBUG")]
    public static void Log(object message) {
    }
    
    /// <summary>
    /// The blank line between the attribute and the method is harmless; the attribute still applies
    /// to this overload.
    /// </summary>
    [Conditional("DEBUG")]

    public static void Log(object message, UnityObject context) {
    }
    
    [Conditional("DEBUG")]
    public static void LogError(object message) {
    }
    
    [Conditional("DEBUG")]
    public static void LogError(object message, UnityObject context) {
    }
    
    [Conditional("DEBUG")]
    public static void LogWarning(object message) {
    }
    
    [Conditional("DEBUG")]
    public static void LogWarning(object message, UnityObject context) {
    }
    
    [Conditional("DEBUG")]
    public static void LogException(Exception e) {
    }
    
    [Conditional("DEBUG")]  
    public static void LogException(Exception e, UnityObject context) {
    }

    /********************************************************************************/
    // Various non-interface methods
    /********************************************************************************/

    [Conditional("DEBUG")]
    public static void ClearDeveloperConsole() { }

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
