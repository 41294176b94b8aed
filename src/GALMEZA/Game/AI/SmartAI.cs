/*
 * Drives one NavMesh animal: it scans for foes, follows a group leader, eases its speed and hands
 * each frame to a behaviour state machine. Start calls SetActive(true), which resets the lists,
 * health and agent and initialises the behaviour. Start then loads Data from the balance database
 * and restarts the two-second scan coroutine. The scan rebuilds enemies from recent attackers
 * plus, for a leader, colliders around every group member, and sets TargetObject to the nearest
 * hittable one, while followers copy the leader's target. Damage taken is routed to the active
 * leader's attacker list and also slows the agent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using GALMEZA.Reusable.Scriptable;
using SQLite4Unity3d;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

namespace GALMEZA.Game.AI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(NavMeshAgent))]
    public class SmartAI : EnvironmentObject
    {
        #region PrivateFields

        public readonly float MIN_SCALE = 0.2f;
        public readonly float MAX_SCALE = 0.4f;
        [SerializeField] public const float MINIMAL_SPEED = 0.1f;
        public const float GROWTH_TIME_INTERVAL = 30f;

        [HeaderAttribute("Default Smart Ai")] [Space(10)]
        public List<EnvironmentObject> enemies = new List<EnvironmentObject>();

        [Space(10)] private NavMeshAgent _navAgent;
        private float _targetSpeed;
        /// <summary>
        /// Handle of the running speed lerp; null means none runs, which lets LerpSpeed start
        /// exactly one.
        /// </summary>
        private IEnumerator _lerpingSpeed;
        /// <summary>
        /// Attackers remembered from damage; wiped 15 seconds after the latest hit by
        /// ClearAttaingEnemies, and copied into enemies at every scan.
        /// </summary>
        private readonly List<EnvironmentObject> _damageEnemies = new List<EnvironmentObject>();
        private WaitForSeconds _clearWait = new WaitForSeconds(15);
        private SphereCollider _reactionSphere;
        private Animator _animator;
        private Transform _selfTransform;
        private Collider _rigidCollider;
        private CapsuleCollider _CapsuleCollider;
        /// <summary>
        /// Scratch array holding the latest OverlapSphere result.
        /// </summary>
        private Collider[] enemiesDirty;
        private readonly WaitForSeconds enemyesFindWait = new WaitForSeconds(2f);
        [SerializeField] private Transform _leader;
        private SmartAI _leaderAI;
        private IEnumerator _clearAttaingEnemies;
        /// <summary>
        /// Handle of the scan coroutine, kept so StartFinding can stop the old loop before starting
        /// a new one.
        /// </summary>
        private IEnumerator _findEnemyes;


        #endregion

        #region PublicFields

        [HeaderAttribute("Data")] public SmartAIData Data;

        [HeaderAttribute("Tame")] public SmartAITame _smartAiTame;

        [HeaderAttribute("Behaviour")] public SmartAIBehaviourBase _Behaviour;

        public EnvironmentObject TargetObject;

        [SerializeField] public SimpleAudioEvent AttackSounds;

        public SmartAIGroup Group;

        #endregion

        #region Properties

        public NavMeshAgent NavAgent
        {
            get
            {
                if (_navAgent == null)
                {
                    _navAgent = gameObject.GetComponent<NavMeshAgent>();
                }

                return _navAgent;
            }
            set { _navAgent = value; }
        }


        /// <summary>
        /// Blend value for the animator's Speed parameter: the sum of Base.Percents over the
        /// 0..WalkSpeed range and over the WalkSpeed..RunSpeed range.
        /// </summary>
        public float Percents(float value) =>
            Base.Percents(value, 0, Data.WalkSpeed) + Base.Percents(value, Data.WalkSpeed, Data.RunSpeed);

        /// <summary>
        /// Each frame moves speed by a fraction deltaTime*3 of the remaining gap towards
        /// _targetSpeed, so it eases in ever smaller steps; at 60 fps the gap shrinks by 5% per
        /// frame. The animator gets the speed before each step, and the loop ends once within 0.01.
        /// </summary>
        public IEnumerator LerpingSpeed()
        {
            while (Mathf.Abs(NavAgent.speed - _targetSpeed) > 0.01f)
            {
                Animator.SetFloat("Speed", Percents(NavAgent.speed));
                NavAgent.speed = Mathf.Lerp(NavAgent.speed, _targetSpeed, Time.deltaTime * 3);
                yield return null;
            }

            // Clearing the handle lets the next LerpSpeed call start a new lerp.
            _lerpingSpeed = null;
        }

        public void LerpSpeed(float targerSpeed)
        {
            // Coroutines cannot start on an inactive GameObject, so the request is dropped.
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Cant Start Coroutine");
                return;
            }

            // Targets within 0.1 of the current speed are ignored, while the lerp itself runs on
            // until 0.01.
            if (Mathf.Abs(NavAgent.speed - targerSpeed) < 0.1f)
            {
                return;
            }

            _targetSpeed = targerSpeed;
            // A running lerp reads _targetSpeed every frame, so it simply retargets instead of a
            // second one starting.
            if (_lerpingSpeed != null)
                return;
            _lerpingSpeed = LerpingSpeed();
            StartCoroutine(_lerpingSpeed);
        }


        public SphereCollider ReactionSphere => _reactionSphere ?? (_reactionSphere = GetComponent<SphereCollider>());

        public Animator Animator
        {
            get { return _animator ?? (_animator = gameObject.GetComponentInChildren<Animator>()); }
            set { _animator = value; }
        }

        public Transform SelfTransform
        {
            get
            {
                if (_selfTransform == null)
                {
                    _selfTransform = transform;
                }

                return _selfTransform;
            }
            set { _selfTransform = value; }
        }

        public Collider RigidCollider
        {
            get
            {
                if (!_rigidCollider)
                {
                    // First non-trigger collider among the children, inactive ones included; the
                    // Unity null test fetches it again once it has been destroyed.
                    _rigidCollider = GetComponentsInChildren<Collider>(true).FirstOrDefault(x => !x.isTrigger);
                }

                return _rigidCollider;
            }
        }

        public CapsuleCollider CapsuleCollider
        {
            get
            {
                if (!_CapsuleCollider)
                {
                    _CapsuleCollider = GetComponentsInChildren<CapsuleCollider>(true).FirstOrDefault(x => !x.isTrigger);
                }

                return _CapsuleCollider;
            }
        }

        #endregion

        #region Engine Methods

        /// <summary>
        /// SetActive(true) builds the state machine and starts a scan, Init runs the base setup,
        /// SetAnimalConfig loads Data, and StartFinding then replaces that first scan so only one
        /// loop runs. The scan waits two seconds before it reads Data.
        /// </summary>
        public override void Start()
        {
            SetActive(true);
            Init();
            SetAnimalConfig();
            StartFinding();
        }

        [ContextMenu("StartFinding")]
        public void StartFinding()
        {
            if (_findEnemyes != null)
            {
                StopCoroutine(_findEnemyes);
            }

            _findEnemyes = FindEnemyes();
            StartCoroutine(_findEnemyes);
        }

        public void SetActive(bool state)
        {
            enemies.Clear();
            _damageEnemies.Clear();
            // The first child is shown or hidden along with the state.
            transform.GetChild(0).gameObject.SetActive(state);
            NavAgent.stoppingDistance = 0.15f;
            // Turning the agent off then on, or on then off, resets it and leaves it enabled only
            // when state is true.
            NavAgent.enabled = !state;
            NavAgent.enabled = state;
            Health.CurrentValue = Health.MaxValue;
            _summaryDamage = 0;
            // Disabling the component stops Update, so the state machine halts while inactive.
            enabled = state;
            TargetObject = null;
            if (state)
            {
                _Behaviour.Initialize(this);
                // The scan loop ends at death, so a member brought back from the pool starts it again.
                StartFinding();
            }
        }

        private void Update()
        {
            // An agent that is disabled or off the mesh skips the state machine for this frame.
            if (!NavAgent.isOnNavMesh)
            {
                return;
            }

            _Behaviour.UpdateStateMachine();
        }

        private void OnDisable()
        {
            // Switching the object off stops its coroutines, the speed lerp among them, so the handle is dropped
            // and the next LerpSpeed starts the lerp again.
            _lerpingSpeed = null;
        }

        #endregion

        public Transform Leader
        {
            get
            {
                // Without a leader, a grouped animal asks its group to elect one; if none is set
                // afterwards, the animal leads itself.
                if (_leader == null && Group != null)
                {
                    Group.NewLeader();
                }

                if (_leader == null)
                    _leader = SelfTransform;
                return _leader;
            }
            set
            {
                // The cached leader SmartAI is cleared so that leaderAI looks it up again from the
                // new transform.
                _leaderAI = null;
                _leader = value;
            }
        }

        private SmartAI leaderAI
        {
            get
            {
                if (_leaderAI == null)
                {
                    // A player leader has no SmartAI, so the cache stays null and the lookup
                    // repeats on every read.
                    _leaderAI = Leader.GetComponent<SmartAI>();
                }

                return _leaderAI;
            }
        }

        private void AddEnemyByDamage(EnvironmentObject eo)
        {
            // Damage an animal deals to itself is ignored.
            if (eo == this)
                return;
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // While an active leader other than itself exists, the attacker goes into the leader's
            // list, so the whole group tracks one set of attackers.
            if (Leader.gameObject.activeInHierarchy && Leader != SelfTransform && leaderAI) //проверяем активен ли лидер
            {
                leaderAI.AddEnemyByDamage(eo);
                return;
            }

            // Each attacker is added once, and never if it is the leader's own object.
            if (eo != null && !_damageEnemies.Contains(eo) && eo.transform != Leader)
            {
                _damageEnemies.Add(eo);
                enemies.Add(eo);
            }
            // Every hit restarts the 15-second timer, so attackers are forgotten 15 seconds after
            // the latest hit, not the first.
            if (_clearAttaingEnemies != null)
            {
                StopCoroutine(_clearAttaingEnemies);
            }

            _clearAttaingEnemies = ClearAttaingEnemies();
            StartCoroutine(_clearAttaingEnemies);
        }


        IEnumerator ClearAttaingEnemies()
        {
            yield return _clearWait;
            _damageEnemies.Clear();
        }

        private void OnDrawGizmos()
        {
            if (Group != null)
            {
                Gizmos.color = Color.black;
                Gizmos.DrawLine(transform.position, Group.transform.position);
            }

            if (Data == null) return;

            Gizmos.color = Color.green + Color.gray;
            Gizmos.DrawWireSphere(transform.position, Data.ReactionRadius);

            if (Data.DamageScores > 0)
            {
                Gizmos.color = Color.red - Color.white / 3;
                Gizmos.DrawWireSphere(transform.position, Data.AttackDistance + AttackDistanceBonus);
            }

            // Reading Leader here can run a group election and set _leader, even in the editor.
            if (Leader == null)
                return;

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(Leader.position + Vector3.up, .3f);
            Gizmos.color = Color.yellow - Color.black / 2;
            var offset = .5f;
            Gizmos.DrawSphere(Leader.position + Vector3.up * (NavAgent.height + offset), offset);
        }

        public override void GetDamage(float damage, float defensePenetration, Transform sender = null,
            Vector3 hitPoint = default(Vector3), Collider hitCollider = null)
        {
            base.GetDamage(damage, defensePenetration, sender, hitPoint, hitCollider);
            if (sender)
            {
                AddEnemyByDamage(sender.GetComponent<EnvironmentObject>());
            }

            // Speed is scaled by the share of max health this hit would leave: max 100 and damage
            // 20 give 0.8, so the agent drops to 80%. A running lerp then keeps pulling speed back
            // towards its target.
            var percent = (Health.MaxValue - damage) / Health.MaxValue;
            _navAgent.speed *= percent;
        }

        public override bool Destroy()
        {
            // The object is not removed here; the behaviour switches to the Die state and the call
            // reports true.
            if (_Behaviour)
            {
                _Behaviour.StateMachine.ChangeState(States.Die);
            }

            GoogleAnalyticsService.SendEvent("Game", "EnvironmentDestroy", SourceName, 1);
            return true;
        }

        /// <summary>
        /// A tamed animal: led by the player rather than by an animal. Reads the field, so no leader is elected.
        /// </summary>
        public bool IsPlayerLed => _leader && !_leader.GetComponent<SmartAI>();

        public void SetLeader(Transform newLeader)
        {
            // A tamed animal keeps its leader when the group elects a new one.
            if (IsPlayerLed) return;
            _leader = newLeader;
            _leaderAI = _leader.GetComponent<SmartAI>();
        }

        public SmartAITame SmartAiTame
        {
            get
            {
                // Looks up the component first and adds one only if none is found, so the getter
                // always returns a component.
                if (_smartAiTame == null)
                {
                    _smartAiTame = GetComponent<SmartAITame>();
                }

                if (_smartAiTame == null)
                {
                    _smartAiTame = gameObject.AddComponent<SmartAITame>();
                }

                return _smartAiTame;
            }
            set { _smartAiTame = value; }
        }

        #region Saving Info

        [HeaderAttribute("InstanceSave")] [SerializeField] private InstanceSave _instanceSave;

        public InstanceSave InstanceSave
        {
            get
            {
                if (_instanceSave == null)
                {
                    _instanceSave = GetComponent<InstanceSave>();
                }

                if (_instanceSave == null)
                {
                    _instanceSave = gameObject.AddComponent<InstanceSave>();
                }

                return _instanceSave;
            }
        }

        /// <summary>
        /// Unity also calls Reset when the component is added or reset in the inspector, so the
        /// save data is set up at that moment too.
        /// </summary>
        [ContextMenu("Initialize Save")]
        public void Reset()
        {
            InstanceSave.InitializeEditor();
        }

        #endregion

        /// <summary>
        /// Picks a random point within distance of origin and snaps it to the NavMesh within twice
        /// that range, retrying with new points; after 102 failed samples it returns origin
        /// unchanged.
        /// </summary>
        public static Vector3 RandomNavMeshPoint(Vector3 origin, float distance, GameObject caller = null)
        {
            NavMeshHit navHit;
            Vector3 randomDirection = origin + Random.insideUnitSphere * distance;

            var i = 0;
            while (!NavMesh.SamplePosition(randomDirection, out navHit, distance * 2, NavMesh.AllAreas))
            {
                if (i > 100)
                {
                    return origin;
                }
                randomDirection = origin + Random.insideUnitSphere * distance;
                i++;
            }

            return navHit.position;
        }

        public static float waterLevel //высота воды
        {
            get { return -0.5f; }
        }

        /// <summary>
        /// Extra reach so attack range counts from the edges of both agents: radii 0.5 and 0.7 add
        /// 1.2, and a target that is not a SmartAI adds only this agent's radius.
        /// </summary>
        public float AttackDistanceBonus
        {
            get
            {
                var smartai = TargetObject as SmartAI;
                return NavAgent.radius + (smartai ? smartai.NavAgent.radius : 0);
            }
        }

        IEnumerator FindEnemyes()
        {
            // Runs every two seconds until health drops to zero, then clears its handle; SetActive
            // starts it again when the animal is reused.
            while (Health.CurrentValue > 0)
            {
                yield return enemyesFindWait;
                // Recent attackers seed the list, so they stay candidates even outside the
                // reaction radius.
                enemies.Clear();
                enemies.AddRange(_damageEnemies);

                // When the leader is farther than GroupPatrolRadius from the group, neither a scan
                // nor a target change happens this round.
                if (Group && Vector3.Distance(Group.transform.position, Leader.position) > Data.GroupPatrolRadius)
                {
                    //если я далеко от группы то не ищем врагов а идем к группе
                    continue;
                }

                if (Leader == SelfTransform || Leader == null)
                {
                    //если я лидер то ищем новых врагов
                    if (Group)
                    {
                        // A leader scans around every member with its own ReactionRadius, so the
                        // group reacts to foes near any member, but ClosestEnemy ranks them by
                        // distance to the leader itself.
                        for (var i = 0; i < Group.Ai.Count; i++)
                        {
                            enemiesDirty = Physics.OverlapSphere(Group.Ai[i].SelfTransform.position, Data.ReactionRadius,
                                ~0, QueryTriggerInteraction.Ignore);
                            EnemyesClearing(enemiesDirty);
                        }
                    }
                    else
                    {
                        enemiesDirty = Physics.OverlapSphere(SelfTransform.position, Data.ReactionRadius, ~0,
                            QueryTriggerInteraction.Ignore);
                        EnemyesClearing(enemiesDirty);
                    }

                    TargetObject = ClosestEnemy();
                    continue;
                }

                // A follower takes its leader's target and keeps its current one while the leader
                // has none.
                if (leaderAI != null && leaderAI.TargetObject != null) //если нет то уже следуем следуем за лидером
                {
                    TargetObject = leaderAI.TargetObject;
                }
            }

            _findEnemyes = null;
        }

        /// <summary>
        /// A collider counts as a foe when its parent SmartAI is outside this group and has another
        /// SourceName; failing that, it counts when a PlayerStats in its parents is not this
        /// object. Colliders of the same kind of animal are skipped, as are the animal's own, and a
        /// foe with several colliders is added several times.
        /// </summary>
        public void EnemyesClearing(Collider[] enemyesDirty)
        {
            for (var i = 0; i < enemyesDirty.Length; i++)
            {
                var ai = enemyesDirty[i].GetComponentInParent<SmartAI>(); //получаем врагов рядом
                if (ai != null)
                {
                    if (ai.Group == null || ai.Group != Group)
                    {
                        if (ai.SourceName != SourceName)
                        {
                            enemies.Add(ai);
                            continue;
                        }
                    }
                }

                var playerStats = enemyesDirty[i].GetComponentInParent<PlayerStats>();
                if (playerStats != null && playerStats != this)
                {
                    enemies.Add(playerStats);
                }
            }
        }

        /// <summary>
        /// Linear search for the nearest non-null, hittable entry other than itself; ties keep the
        /// earlier entry, and an empty or fully filtered list gives null.
        /// </summary>
        public EnvironmentObject ClosestEnemy()
        {
            float dist = Mathf.Infinity;
            EnvironmentObject enemy = null;
            foreach (EnvironmentObject t in enemies)
            {
                if (t == null)
                {
                    continue;
                }

                if (t == this)
                {
                    continue;
                }

                if (!t.IsHitable) //первую проверку
                {
                    continue;
                }

                float d = Vector3.Distance(t.transform.position, SelfTransform.position);
                if (dist > d && t.IsHitable)
                {
                    enemy = t;
                    dist = d;
                }
            }

            return enemy;
        }

        [ContextMenu("SetAnimalConfig")]
        void SetAnimalConfig()
        {
            // Looks up the balance row whose Name equals SourceName; when none matches, a warning
            // is logged and Data becomes null, which OnDrawGizmos checks for.
            var animalData = DataBaseManager.BalanceDataBase.GetRecord<SmartAIData, SmartAIData>(x => x.Name == SourceName);
            if (animalData == null)
            {
                Debug.LogWarning("[SmartAIData] " + SourceName+ " Not Found");
            }
            Data = animalData;
        }
    }
}
