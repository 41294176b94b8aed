using System;
using UnityEngine;

/// <summary>
/// A timed event kept across runs: it starts <c>delay</c> minutes after it is first initialized and lasts
/// <c>duration</c> minutes. The start time is stored in PlayerPrefs under the key.
/// </summary>
public class TimeEvent : IDisposable
{
    private readonly string Key;
    private readonly int Delay;
    private readonly int Duration;

    private DateTime _start;

    public TimeEvent(string key, int delay, int duration)
    {
        Key = key;
        Delay = delay;
        Duration = duration;
    }

    public bool IsInited { get; private set; }

    private DateTime EndTime => _start.AddMinutes(Duration);

    /// <summary>
    /// Reads the stored start time, or stores now + delay when there is none; with notify, a local
    /// notification is scheduled for a start still to come.
    /// </summary>
    public void Initialization(bool notify)
    {
        if (PlayerPrefs.HasKey(Key) && long.TryParse(PlayerPrefs.GetString(Key), out long ticks))
        {
            _start = new DateTime(ticks);
        }
        else
        {
            _start = TimeManager.CurrentDateTime.AddMinutes(Delay);
            PlayerPrefs.SetString(Key, _start.Ticks.ToString());
            PlayerPrefs.Save();
        }
        IsInited = true;

        int seconds = (int)(_start - TimeManager.CurrentDateTime).TotalSeconds;
        if (notify && seconds > 0)
        {
            SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(Key, Key, seconds);
        }
    }

    /// <summary>
    /// Stops the event in this run; the stored start is kept.
    /// </summary>
    public void Dispose()
    {
        IsInited = false;
    }

    /// <summary>
    /// Forgets the stored start, so the next initialization starts the event anew.
    /// </summary>
    public void Delete()
    {
        PlayerPrefs.DeleteKey(Key);
    }

    public bool IsActive()
    {
        DateTime now = TimeManager.CurrentDateTime;
        return IsInited && now >= _start && now < EndTime;
    }

    public bool IsEnded()
    {
        return IsInited && TimeManager.CurrentDateTime >= EndTime;
    }

    /// <summary>
    /// Time left to the end as "hh:mm:ss", zero once ended.
    /// </summary>
    public string SecondsToEndString()
    {
        TimeSpan span = EndTime - TimeManager.CurrentDateTime;
        if (span < TimeSpan.Zero)
            span = TimeSpan.Zero;
        return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
    }
}
