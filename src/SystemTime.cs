using System;
using UnityEngine;

/// <summary>
/// Static class that provides a clock (eg, in seconds, elapsed since launch)
/// that runs regardless of Time.timeScale.
/// </summary>
public static class SystemTime {
	/// <summary>
	/// Captured once when the type initialises; timeSinceLaunch is measured from this value.
	/// </summary>
	static double _timeAtLaunch = time;

	/// <summary>
	/// Current time of day expressed in seconds, derived from date-time ticks
	/// </summary>
	/// <value>The time.</value>
	public static double time {
		// Ticks are 100-nanosecond units, so multiplying by 1e-7 gives seconds; 15,000,000 ticks
		// is 1.5 s.
		get { return (System.DateTime.Now.Ticks) * 0.0000001; }        
	}
	

	/// <summary>
	/// Gets the time, in seconds, since launch
	/// </summary>
	/// <value>The time since launch.</value>
	public static double timeSinceLaunch {
		get { return time - _timeAtLaunch; }
	}	
}
