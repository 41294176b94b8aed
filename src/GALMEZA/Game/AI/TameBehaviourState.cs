using System;
using UnityEngine;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// A tamed animal (its leader is the player) follows the player, running when it fell behind more than its
    /// patrol radius, and waits beside the player.
    /// </summary>
    [Serializable]
    public class TameBehaviourState : SmartAIBehaviourState
    {
        public const float FOLLOW_DISTANCE = 3f;

        public override States StateID => States.Tame;

        public override bool IsActive()
        {
            if (Data == null)
                return false;
            var leader = Entity.Leader;
            return leader != Entity.SelfTransform && !leader.GetComponent<SmartAI>() && Entity.SmartAiTame.IsTamed;
        }

        public override void Enter()
        {
            Entity.TargetObject = null;
        }

        public override void Execute()
        {
            var distance = Vector3.Distance(Position, Entity.Leader.position);
            if (distance > FOLLOW_DISTANCE + Entity.NavAgent.radius)
                MoveTo(Entity.Leader.position, distance > Data.PatrolRadius ? Data.RunSpeed : Data.WalkSpeed);
            else
                Stop();
        }
    }
}
