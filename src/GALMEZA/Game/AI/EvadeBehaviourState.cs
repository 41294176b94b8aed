using System;
using UnityEngine;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// A wounded fighter (under 20% health) runs from where its target is heading while the target is inside
    /// its reaction radius.
    /// </summary>
    [Serializable]
    public class EvadeBehaviourState : SmartAIBehaviourState
    {
        public const float EVADE_HEALTH_PERCENT = 0.2f;

        private Vector3 _destination;

        public override States StateID => States.Evade;

        public override bool IsActive() =>
            IsFighter && Entity.Health.Percents < EVADE_HEALTH_PERCENT && TargetInReaction;

        public override void Enter()
        {
            Flee();
        }

        public override void Execute()
        {
            Entity.LerpSpeed(Data.RunSpeed);
            if (Reached(_destination))
                Flee();
        }

        private void Flee()
        {
            var target = Entity.TargetObject;
            var ai = target as SmartAI;
            var heading = target.transform.position + (ai ? ai.NavAgent.desiredVelocity : Vector3.zero);
            _destination = AwayFrom(heading, Data.ReactionRadius);
            MoveTo(_destination, Data.RunSpeed);
        }
    }
}
