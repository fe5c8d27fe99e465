using System;
using UnityEngine;

/// <summary>
/// Payload of the Debug.OnLog, OnWarning, OnError, OnException and OnAssertionFail events.
/// </summary>
public class DebugEventArgs : EventArgs
{
    public readonly LogType             type;
    public readonly object              message;        // as given (the Exception for OnException)
    public readonly string              text;           // prefix + message + postfix (+ stack trace), as logged
    public readonly string              stackTrace;     // empty unless that kind's stack trace toggle is on
    public readonly UnityEngine.Object  context;

    public DebugEventArgs(LogType type, object message, string text, string stackTrace, UnityEngine.Object context)
    {
        this.type       = type;
        this.message    = message;
        this.text       = text;
        this.stackTrace = stackTrace;
        this.context    = context;
    }
}
