using System;

/// <summary>
/// Payload of the Debug.OnLog, OnWarning, OnError, OnException and OnAssertionFail events.
/// </summary>
public class DebugEventArgs : EventArgs
{
}
