/*
 * Plans and plays a boat trip across the world map. Initialize sends the boat's navigation agent
 * toward a point just short of the island and starts the Init coroutine. Init waits for the
 * agent's path, draws it with the line renderer and counts down to the computed arrival time.
 * During the countdown, boat durability drops with speed, and on an active trip player energy
 * drains until it forces the trip passive. PathData holds the running trip and is cleared on
 * arrival; Save and Load move it through SaveController as XML under PAT_MANAGER_KEY.
 */
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using UnityEngine;

namespace GALMEZA.Game.GlobalMap
{
    using System.Collections;
    using UnityEngine.UI;
    using Game.SaveLoadModule;
    public class PathManager : SingletonMonoBehaviour<PathManager>
    {



        [System.Serializable]
        public class PathData
        {
            public float Distance;
            public bool Passive;
            public Vector3[] path;
            public Vector3 end;

            /// <summary>
            /// Arrival moment on TimeManager's clock; both the countdown and UpdateNavMeshSpeed
            /// work from it.
            /// </summary>
            public System.DateTime _arrivalTime;
        }
        /// <summary>
        /// Divisor that turns remaining path distance into seconds. Passive trips use MinValue and
        /// active ones MaxValue, and the same value is passed to the boat as its destination speed.
        /// </summary>
        public RangedFloatValue distanceDivider = new RangedFloatValue(1, 50, 50);


        [SerializeField]
        private LineRenderer _renderer;
        [SerializeField]
        private Material _material;
        [SerializeField]
        private Text _timer;
        PathData data;

        /// <summary>
        /// Handle of the running Init coroutine, kept so a new trip can stop the previous one.
        /// </summary>
        private IEnumerator _init;

        private const string PAT_MANAGER_KEY = "PATH_MANAGER";

        public Vector3 offset = Vector3.one;
        public void Start()
        {
            SetActive(false);
        }

        public void Initialize(Vector3 start, Vector3 end, bool passive, IslandInfo info)
        {

            if (!BoatManager.Instance.BoatController)
            {
                return;
            }
            Debug.Log("[PathManager] Initialize ");
            // The target is moved to the start's height, then pulled back toward the start by
            // (size.x + size.y) / 10. With size (200, 0, 200), the boat stops 20 units short of
            // the island's centre.
            end.y = start.y;
            end = end + (start - end).normalized * (info.size.x + info.size.y) / 10;
            // Clearing the old path first lets Init wait for a path to the new target.
            BoatManager.Instance.BoatController._agent.ResetPath();
            BoatManager.Instance.BoatController.SetDestination(end, passive ? distanceDivider.MinValue : distanceDivider.MaxValue);

            // Stopping the previous coroutine means only one trip ticks at a time.
            if (_init != null)
            {
                StopCoroutine(_init);
            }
            _init = Init(passive, info);
            StartCoroutine(_init);
        }

        IEnumerator Init(bool passive, IslandInfo info)
        {
            // The agent computes its path over later frames; fewer than two corners means there is
            // no usable path yet.
            while (BoatManager.Instance.BoatController._agent.path.corners.Length < 2)
            {
                Debug.Log("[PathManager] Init Path Wait " + BoatManager.Instance.BoatController._agent.path.corners.Length);
                yield return null;
            }
            SetActive(true);

            Debug.Log("[PathManager] Init Path ");
            Vector3[] path = BoatManager.Instance.BoatController._agent.path.corners;
            _renderer.positionCount = path.Length;
            _renderer.SetPositions(path);


            float distance = BoatManager.Instance.BoatController._agent.remainingDistance;
            // For example, 1000 units remaining with a divisor of 50 gives 20 s, while the same
            // trip at a divisor of 1 takes 1000 s. Only whole seconds are added to the arrival
            // time.
            float timeToTarget = distance / (passive ? distanceDivider.MinValue : distanceDivider.MaxValue);
            // Tiles the line texture once per 100 units of distance.
            _material.mainTextureScale = new Vector2(distance / 100, 1);
            Debug.Log("[PathManager] Distance: " + distance + " velocity: " + BoatManager.Instance.BoatController._agent.desiredVelocity.magnitude + " timeToTarget: " + timeToTarget);
            data = new PathData
            {
                Passive = passive,
                _arrivalTime = TimeManager.CurrentDateTime.AddSeconds((int)timeToTarget),
                path = path,
            };

            if (info.IslandDatas.Length > 0)
            {
                GoogleAnalyticsService.SendEvent("Game", "MapTravelStart", "To: " + info.IslandDatas[0].DisplayName, 0);
            }

            var span = data._arrivalTime - TimeManager.CurrentDateTime;
            // The loop ends on arrival or as soon as the boat is gone.
            while (span.TotalSeconds > 0 && BoatManager.Instance.BoatController)
            {
                span = data._arrivalTime - TimeManager.CurrentDateTime;
                _timer.text = span.ToString().Split('.')[0];
                // Wear scales with the agent's desired speed, so it roughly follows the distance
                // covered each frame.
                BoatManager.Instance.BoatController._durability.CurrentValue -= BoatManager.Instance.BoatController._agent.desiredVelocity.magnitude * Time.deltaTime;

                span = data._arrivalTime - TimeManager.CurrentDateTime;
                if (!data.Passive)
                {
                    // Active trips drain about 0.83 energy per second (1 / 1.2). At zero the trip
                    // turns passive and the arrival time is recomputed at the slower speed.
                    PlayerStats.Instance.Energy.CurrentValue -= Time.deltaTime / 1.2f;
                    if (PlayerStats.Instance.Energy.CurrentValue <= 0)
                    {
                        data.Passive = true;
                        UpdateNavMeshSpeed(data.Passive ? distanceDivider.MinValue : distanceDivider.MaxValue);
                    }
                }
                yield return null;
            }
            // After arrival the agent speed is set to 200 and the arrival time recomputed before
            // the data is dropped; a boat gone mid-trip has no agent left to set.
            if (BoatManager.Instance.BoatController) UpdateNavMeshSpeed(200);
            Debug.Log(data._arrivalTime + " " + TimeManager.CurrentDateTime);
            Debug.Log(string.Format("{0} {1} ", span.TotalSeconds, !BoatManager.Instance.BoatController));
            data = null;

            if (info.IslandDatas.Length > 0)
            {
                GoogleAnalyticsService.SendEvent("Game", "MapTravelFinish", "To: " + info.IslandDatas[0].DisplayName, 0);
            }

            // Any saved trip is removed once the trip ends.
            SaveController.DeleteKey(PAT_MANAGER_KEY, SaveController.GlobalSaveId);
            SetActive(false);
        }



        /// <summary>
        /// Sets the agent speed and moves the arrival time to now plus remaining distance / speed.
        /// It writes to data, so it works only while a trip is running.
        /// </summary>
        public void UpdateNavMeshSpeed(float speed)
        {
            BoatManager.Instance.BoatController._agent.speed = speed;
            var time = BoatManager.Instance.BoatController._agent.remainingDistance / speed;
            data._arrivalTime = TimeManager.CurrentDateTime.AddSeconds(time);
        }

        public float GetTime()
        {
            return BoatManager.Instance.BoatController._agent.remainingDistance / BoatManager.Instance.BoatController._agent.desiredVelocity.magnitude;
        }

        /// <summary>
        /// Sums the segment lengths of a polyline and returns the square root of that sum, or def
        /// for fewer than two points. For example, (0,0,0), (3,4,0), (3,4,12) gives √(5 + 12) ≈
        /// 4.12.
        /// </summary>
        public float MagnitudeSumm(Vector3[] data, float def)
        {
            float Distance = 0;
            if (data.Length < 2)
                return def;
            for (int i = 1; i < data.Length; i++)
            {
                Distance = Distance + (data[i] - data[i - 1]).magnitude;
            }
            return Mathf.Sqrt(Distance);
        }

        public void SetActive(bool state)
        {
            Debug.Log("[PathManager] SetActive " + state);
            _renderer.enabled = state;
            _timer.enabled = state;
        }

        private void Save()
        {
            string xml = Base.XmlSerial.GetXML<PathData>(data);
            Debug.Log(xml);

            SaveController.WriteKey<string>(PAT_MANAGER_KEY, xml, SaveController.GlobalSaveId);
        }

        private PathData Load()
        {
            string xml = SaveController.GetKey<string>(PAT_MANAGER_KEY, SaveController.GlobalSaveId);

            return Base.XmlSerial.GetObjectFromXML<PathData>(xml);
        }

        /// <summary>
        /// Unity passes false when the app resumes, and only then is the stored trip considered.
        /// </summary>
        void OnApplicationPause(bool state)
        {
            if (!state)
            {
                Unpause();
            }
        }

        [ContextMenu("Nav mesh Move")]
        void NavMove()
        {
            BoatManager.Instance.BoatController._agent.Move(offset);
        }

        /// <summary>
        /// Loads the saved trip only when none is held in memory.
        /// </summary>
        void Unpause()
        {
            if (data == null)
                data = Load();
            else
                return;
        }



    }
}
