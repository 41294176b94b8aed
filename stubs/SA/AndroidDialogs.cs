// Stand-in for Stan's Assets Android Native: AndroidDialog (a native yes/no popup, answered here by the host
// through AndroidDialog.Answer) and AndroidNotificationManager (toasts and local notifications written
// to Debug.Log; a scheduled notification is logged again when its time comes).
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public enum AndroidDialogResult { YES, NO, NEUTRAL, CLOSED }

public class AndroidDialog : MonoBehaviour
{
    /// <summary>HOST: dialogs shown and not yet answered.</summary>
    public static readonly List<AndroidDialog> Open = new List<AndroidDialog>();

    public string message;
    public event Action<AndroidDialogResult> ActionComplete = delegate { };

    public static AndroidDialog Create(string title, string message, string yes = "Yes", string no = "No")
    {
        var dialog = new GameObject("AndroidPopUp").AddComponent<AndroidDialog>();
        dialog.message = message;
        Open.Add(dialog);
        Debug.Log("[AndroidDialog] " + title + ": " + message + " [" + yes + "/" + no + "]");
        return dialog;
    }

    /// <summary>HOST: presses a button on this dialog.</summary>
    public void Answer(AndroidDialogResult result)
    {
        Open.Remove(this);
        Destroy(gameObject);
        ActionComplete(result);
    }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    class Scheduled { public int id; public string title, message; public float due; }
    readonly List<Scheduled> _scheduled = new List<Scheduled>();
    int _lastId;

    public void ShowToastNotification(string text) { Debug.Log("[Toast] " + text); }

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        var n = new Scheduled { id = ++_lastId, title = title, message = message, due = Time.realtimeSinceStartup + seconds };
        _scheduled.Add(n);
        Debug.Log("[LocalNotification] #" + n.id + " scheduled in " + seconds + " s: " + title + " - " + message);
        return n.id;
    }

    public void CancelAllLocalNotifications()
    {
        _scheduled.Clear();
        Debug.Log("[LocalNotification] all cancelled");
    }

    void Update()
    {
        for (int i = _scheduled.Count - 1; i >= 0; i--)
            if (Time.realtimeSinceStartup >= _scheduled[i].due)
            {
                Debug.Log("[LocalNotification] #" + _scheduled[i].id + " " + _scheduled[i].title + ": " + _scheduled[i].message);
                _scheduled.RemoveAt(i);
            }
    }
}
