using System;
using UnityEngine;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// A wounded fighter (under 20% health) runs from where its target is heading while the target is inside
    /// its reaction radius; one weak enough to be tamed stays, so the player can reach it.
    /// </summary>
    [Serializable]
    public class EvadeBehaviourState : EscapeBehaviourState
    {
        public const float EVADE_HEALTH_PERCENT = 0.2f;

        public override States StateID => States.Evade;

        public override bool IsActive() =>
            IsFighter && Entity.Health.Percents < EVADE_HEALTH_PERCENT && !Entity.SmartAiTame.TameEnabled && TargetInReaction;

        protected override Vector3 Threat()
        {
            var target = Entity.TargetObject;
            var ai = target as SmartAI;
            return target.transform.position + (ai ? ai.NavAgent.desiredVelocity : Vector3.zero);
        }
    }
}
