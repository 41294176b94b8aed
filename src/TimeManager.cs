using System;
using UnityEngine;

/// <summary>
/// The game's clock: the date and time when the game started, moved on by the engine's real-time clock.
/// </summary>
public static class TimeManager
{
    private static DateTime _start;
    private static float _lastRealtime = float.MaxValue;

    public static DateTime CurrentDateTime
    {
        get
        {
            var realtime = Time.realtimeSinceStartup;
            // A clock that went back means the engine started again.
            if (realtime < _lastRealtime) _start = DateTime.Now.AddSeconds(-realtime);
            _lastRealtime = realtime;
            return _start.AddSeconds(realtime);
        }
    }
}
