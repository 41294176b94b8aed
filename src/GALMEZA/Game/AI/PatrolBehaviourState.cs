using System;
using UnityEngine;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// Walks to random dry points around its anchor and rests (Idle) a few seconds between them; runs back when
    /// it strayed too far. The anchor is the leader for a follower, the group for a leader, the first patrol
    /// place for a lone animal.
    /// </summary>
    [Serializable]
    public class PatrolBehaviourState : SmartAIBehaviourState
    {
        public const float MIN_PAUSE = 2f;
        public const float MAX_PAUSE = 5f;

        private float _nextPatrolTime;
        private Vector3 _destination;
        private bool _running;
        private Vector3 _home;
        private bool _hasHome;

        public override States StateID => States.Patrol;

        private Vector3 Anchor
        {
            get
            {
                if (!IsLeader)
                    return Entity.Leader.position;
                if (Entity.Group)
                    return Entity.Group.transform.position;
                if (!_hasHome)
                {
                    _home = Position;
                    _hasHome = true;
                }

                return _home;
            }
        }

        private float Radius => Data.PatrolRadius * (Entity.Group ? Entity.Group.patrolDistanceFactor.CurrentValue : 1);

        /// <summary>
        /// A leader may stray GroupPatrolRadius from its group, anyone else its patrol radius from its anchor.
        /// </summary>
        private bool IsFar =>
            Vector3.Distance(Position, Anchor) > Mathf.Max(Radius, IsLeader && Entity.Group ? Data.GroupPatrolRadius : 0);

        public override bool IsActive() => Data != null && (Time.time >= _nextPatrolTime || IsFar);

        public override void Enter()
        {
            NextPoint();
        }

        public override void Execute()
        {
            Regenerate();
            Entity.LerpSpeed(_running ? Data.RunSpeed : Data.WalkSpeed);
            if (!Reached(_destination))
                return;
            if (IsFar)
                NextPoint();
            else
                _nextPatrolTime = Time.time + UnityEngine.Random.Range(MIN_PAUSE, MAX_PAUSE);
        }

        private void NextPoint()
        {
            _running = IsFar;
            _destination = DryPoint(Anchor, Radius);
            MoveTo(_destination, _running ? Data.RunSpeed : Data.WalkSpeed);
        }
    }
}
