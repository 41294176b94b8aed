using UnityEngine;

/// <summary>
/// The game's analytics events. The analytics service itself is outside the game; each event is written to the log.
/// </summary>
public static class GoogleAnalyticsService
{
    public static void SendEvent(string category, string action, string label = null, long value = 0)
    {
        Debug.Log(string.Format("[Analytics] {0} | {1} | {2} | {3}", category, action, label, value));
    }

    public static void SendEvent(string category, string action, int label, long value = 0)
    {
        SendEvent(category, action, label.ToString(), value);
    }
}
