using UnityEngine;

namespace HelperSystem
{
    /// <summary>
    /// Remembers which helper events were reported; kept in PlayerPrefs so they hold across game starts.
    /// </summary>
    public class HelperEventListener
    {
        const string EVENT_KEY = "HELPER_EVENT_";

        public void ReportEvent(HelperEventType eventType)
        {
            PlayerPrefs.SetInt(EVENT_KEY + eventType, 1);
        }

        public bool IsRecieved(HelperEventType eventType)
        {
            return PlayerPrefs.HasKey(EVENT_KEY + eventType);
        }

        public void Forget(HelperEventType eventType)
        {
            PlayerPrefs.DeleteKey(EVENT_KEY + eventType);
        }
    }
}
