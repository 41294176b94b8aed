/*
 * Declares game event kinds and a MonoBehaviour base for timed events, with one event tied to the
 * global map. GameEventsManager subscribes to GlobalMapController.OnGlobalMapSetActive while it is
 * enabled, and its handler has no body. GlobalMapGameEvent keeps a demoted flag in PlayerPrefs, so
 * the flag persists between sessions, and it reports its condition as met until that flag is set.
 */
using Game.DataBase;
using GALMEZA.Game.GlobalMap;
using UnityEngine;

namespace GALMEZA.Game.Events
{
    public enum GameEvents
    {
        ///<summary>
        /// Режим "Облака"
        ///</summary>
        ///
        GLOBAL_MAP
    }

    public class GameEventsManager : MonoBehaviour
    {
        public SimpleGameEvent[] array;
        public System.Collections.Generic.List<SimpleGameEvent> _ActiveEvents;
        void OnEnable ()
        {
            GlobalMapController.OnGlobalMapSetActive += GlobalMap;
        }

        void OnDisable ()
        {
            GlobalMapController.OnGlobalMapSetActive -= GlobalMap;
        }

        void GlobalMap(bool state)
        {
        }
    }

    public class GlobalMapGameEvent : SimpleGameEvent
    {
        public const string GLOBAL_MAP_KEY = "GLOBAL_MAP_KEY";

        public GameObject[] prefabs;
        public Transform[] locations;

        public bool IsDemoted
        {
            // Only the presence of the key counts; the stored value is an empty string.
            get { return PlayerPrefs.HasKey(GLOBAL_MAP_KEY); }

            set
            {
                if (value) 
                    PlayerPrefs.SetString(GLOBAL_MAP_KEY, string.Empty);
                else 
                    PlayerPrefs.DeleteKey(GLOBAL_MAP_KEY);
            }
        }

        /// <summary>
        /// Returns true while the event is not demoted, whereas the base SimpleGameEvent always
        /// returns false.
        /// </summary>
        public override bool InCondition()
        {
            if (IsDemoted == false)
                return true;
            return false;
        }
    }


    public class SimpleGameEvent : MonoBehaviour
    {
        public System.DateTime EndTime;
        public GameEvents EventName;
        public virtual void SetActive(bool state)
        {
            
        }
        public virtual bool InCondition()
        {
            return false;
        }

        public void EnterAction()
        {
            
        }

        public void ExitAction()
        {
            
        }
    }
}
