using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SQLite4Unity3d;
using UnityEngine;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Reusable;
using GALMEZA.Patterns;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// Keeps a group of pooled animals around its own position, picks a leader among them and
    /// respawns members one at a time after a delay.
    /// </summary>
    public class SmartAIGroup : MonoBehaviour
    {
        [SerializeField]
		public Dictionary<EnvironmentObject, int> enemiesList = new Dictionary<EnvironmentObject, int>();
		private Vector3 nestPosition;

		public GameObject[] possibleCreeps;
		public GameObject CreepToSpawn;
		public List<SmartAI> Ai = new List<SmartAI>();
		public bool isRandomize = true;
        public int groupMaxMembers = 3;
        public RangedFloatValue patrolDistanceFactor = new RangedFloatValue(0, 2, 1);
        int _spawnCount;
        public int SpawnCount { get => _spawnCount; set => _spawnCount = value; }

        float _spawnTime = 3f;
        public float SpawnTime { get => _spawnTime; set => _spawnTime = value; }

        Transform playerTrans;

        private const string ANIMALS_GROUP_KEY = "ANIMALS_DATA";
        [SerializeField] private InstanceSave _instanceSave = null;
        SmartAIData _smartAiData;
        float _currentSpawnTimer = 0f;
        SmartAI _groupLeader = null;
        IEnumerator _delayRespawn = null;

        void Awake()
        {
            Init();
        }

        private void Start()
        {
            if (CreepToSpawn == null)
            {
                possibleCreeps.PeekRandom();
            }

            NewLeader();
        }

        /// <summary>
        /// Runs from Awake, so the first members exist before Start picks a leader from them.
        /// </summary>
        void Init()
        {
            if (CreepToSpawn == null)
            {
                CreepToSpawn = possibleCreeps.PeekRandom();
            }

            SpawnAi(CreepToSpawn, groupMaxMembers, 1f);
        }

        void OnEnable()
        {
            SaveController.OnSave += OnSaveHandler;
            SaveController.OnLoad += OnLoadHandler;
        }

        void OnDisable()
        {
            SaveController.OnSave -= OnSaveHandler;
            SaveController.OnLoad -= OnLoadHandler;
            // Switching the object off stops the respawn coroutine; the next UpdateDelayRespawn starts it again.
            _delayRespawn = null;
        }

        /// <summary>
        /// The leader is the first member still hitable and not tamed; with none left, members keep
        /// their previous leader.
        /// </summary>
        public void NewLeader()
        {
            _groupLeader = null;
            _groupLeader = Ai.FirstOrDefault(x => x.IsHitable && !x.IsPlayerLed);

            if (_groupLeader == null) { return; }

            for (int i = 0; i < Ai.Count; i++)
            {
                Ai[i].SetLeader(_groupLeader.transform);
            }
        }

        /// <summary>
        /// Adds a random number of members, from 1 to groupMaxMembers; e.g. a roll of 3 spawns three.
        /// </summary>
        public void SpawnAi(GameObject prefab, int groupMaxMembers, float maxScale)
        {
            int spawnCount = Random.Range(1, groupMaxMembers + 1);
            int first = Ai.Count;

            for (int i = 0; i < spawnCount; i++)
            {
                if (prefab == null)
                {
                    Debug.LogWarning("Missing prefab");
                    continue;
                }

                // Spawns within a 2-unit sphere around the group object and parents the animal to
                // it.
                var ai = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(
                     prefab,
                     transform.position + Random.insideUnitSphere * 2,
                     Quaternion.identity
                    ).GetComponent<SmartAI>();

                ai.transform.parent = transform;
                Ai.Add(ai);
            }

            // Each new member is activated and has its leader cleared, so the Leader getter asks
            // NewLeader for one; the members already in the group keep their state.
            foreach (var ai in Ai.Skip(first))
			{
				ai.SetActive(true);
                ai.Group = this;
                ai.CapsuleCollider.enabled = true;
                ai.Leader = null;
            }
        }

        /// <summary>
        /// Drops destroyed and no-longer-hitable members each frame before checking the leader, so
        /// NewLeader only ever sees live members.
        /// </summary>
        void LateUpdate()
        {
            Ai = Ai.Where(x => x != null && x.IsHitable).ToList();

            if (!_groupLeader || !_groupLeader.gameObject.activeInHierarchy)
            {
                NewLeader();
            }
        }

        /// <summary>
        /// Writes the members with the slot: the wild ones under the group's key, the tamed ones under
        /// SMART_AI_KEY beside it. A group with none writes nothing, so on loading it spawns anew.
        /// </summary>
        void OnSaveHandler(int saveID)
        {
            var active = Ai != null && Ai.Count > 0;
            var key = ANIMALS_GROUP_KEY + _instanceSave;
            SaveController.WriteKey(key, active ? SaveStates(false) : null, saveID);
            SaveController.WriteKey(SmartAITame.SMART_AI_KEY + key, active ? SaveStates(true) : null, saveID);
        }

        string SaveStates(bool tamed) => Ai.Where(x => x.SmartAiTame.IsTamed == tamed)
            .Select(x => new SmartAITame.TamedAnimalState(x.SmartAiTame)).ToArray().GetXML();

        void OnLoadHandler(int saveID)
        {
            LoadGroup();
        }

        public void LoadGroup()
        {
            var keyToLoad = ANIMALS_GROUP_KEY + _instanceSave;

            string animalsXml = SaveController.GetKey<string>(keyToLoad, SaveController.GlobalSaveId);

            if (string.IsNullOrEmpty(animalsXml))
            {
                Debug.Log("empty str");
                UpdateDelayRespawn(groupMaxMembers, _spawnTime);
                return;
            }

            // The saved members take the place of the ones spawned on Awake.
            AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(Ai.Select(x => x.gameObject));
            Ai.Clear();
            var tamedXml = SaveController.GetKey<string>(SmartAITame.SMART_AI_KEY + keyToLoad, SaveController.GlobalSaveId);
            StartCoroutine(Restore(animalsXml.GetObjectFromXML<SmartAITame.TamedAnimalState[]>(),
                tamedXml.GetObjectFromXML<SmartAITame.TamedAnimalState[]>() ?? new SmartAITame.TamedAnimalState[0]));
        }

        /// <summary>
        /// Spawns each saved member of its kind and, once its Start has filled its health, puts its saved state
        /// back; a tamed one is tamed again first.
        /// </summary>
        IEnumerator Restore(SmartAITame.TamedAnimalState[] wild, SmartAITame.TamedAnimalState[] tamed)
        {
            var saved = wild.Concat(tamed).ToArray();
            var animals = saved.Select(x => AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(
                possibleCreeps.FirstOrDefault(p => p.name == DataBaseManager.ClearName(x.PrefabName)) ?? CreepToSpawn,
                transform.position, Quaternion.identity).GetComponent<SmartAI>()).ToArray();
            foreach (var ai in animals)
            {
                ai.transform.parent = transform;
                ai.Group = this;
                Ai.Add(ai);
            }

            yield return null;

            for (int i = 0; i < saved.Length; i++)
            {
                if (i >= wild.Length) animals[i].SmartAiTame.Tame();
                saved[i].SetSnapshot(animals[i].SmartAiTame);
            }
        }

        /// <summary>
        /// Spawns one animal per pass, waiting the given timer before the first and SpawnTime
        /// before each later one, until SpawnCount reaches zero.
        /// </summary>
        public IEnumerator DelayRespawn(float timer)
        {
            _currentSpawnTimer = timer;

            while (SpawnCount > 0)
            {
                while (_currentSpawnTimer > 0)
                {
                    _currentSpawnTimer -= Time.deltaTime;
                    yield return null;
                }

                // One member a pass while the group is under groupMaxMembers.
                if (Ai.Count < groupMaxMembers) SpawnAi(CreepToSpawn, 1, .5f);

                SpawnCount--;
                _currentSpawnTimer = _spawnTime;
            }

            // Cleared so the next UpdateDelayRespawn call starts a fresh coroutine.
            _delayRespawn = null;
        }

        /// <summary>
        /// Adds to the pending count; while a respawn coroutine is running, its existing loop picks
        /// up the extra count instead of starting a second one.
        /// </summary>
        public void UpdateDelayRespawn(int addAnimalCount, float timer)
        {
            if (addAnimalCount <= 0) { return; }
            SpawnCount += addAnimalCount;

            if (_delayRespawn == null)
            {
                _delayRespawn = DelayRespawn(timer);
                StartCoroutine(_delayRespawn);
            }

        }
    }

}
