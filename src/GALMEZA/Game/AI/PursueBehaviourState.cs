using System;
using UnityEngine;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// A fighter runs after its target while the target is out of the water and the animal stays on its leash:
    /// a follower within AttackRadius of its leader, a group leader within GroupPatrolRadius of its group.
    /// </summary>
    [Serializable]
    public class PursueBehaviourState : SmartAIBehaviourState
    {
        public override States StateID => States.Pursue;

        public override bool IsActive() =>
            IsFighter && Target != null && Target.transform.position.y > SmartAI.waterLevel && OnLeash;

        private bool OnLeash
        {
            get
            {
                if (!IsLeader)
                    return Vector3.Distance(Position, Entity.Leader.position) <= Data.AttackRadius;
                return !Entity.Group || Vector3.Distance(Position, Entity.Group.transform.position) <= Data.GroupPatrolRadius;
            }
        }

        public override void Execute()
        {
            MoveTo(Entity.TargetObject.transform.position, Data.RunSpeed);
        }
    }
}
