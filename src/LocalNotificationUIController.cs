/*
 * Schedules a single Android local notification through AndroidNotificationManager, or cancels all
 * local notifications.
 */
using SA.Common.Pattern;
using UnityEngine;
public class LocalNotificationUIController : MonoBehaviour
{
    //One shot notification
    public void LocalNotify()
    {
        Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification("Notification", "10 second", 10);
    }

    //Clears all sent notifications
    public void ClearAll()
    {
        Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
    }
}
