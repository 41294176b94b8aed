using System;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// An animal that deals no damage runs from a target inside its reaction radius.
    /// </summary>
    [Serializable]
    public class EscapeBehaviourState : SmartAIBehaviourState
    {
        private UnityEngine.Vector3 _destination;

        public override States StateID => States.Escape;

        public override bool IsActive() => Data != null && !IsFighter && TargetInReaction;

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

        /// <summary>
        /// The point to run away from.
        /// </summary>
        protected virtual UnityEngine.Vector3 Threat() => Entity.TargetObject.transform.position;

        private void Flee()
        {
            _destination = AwayFrom(Threat(), Data.ReactionRadius);
            MoveTo(_destination, Data.RunSpeed);
        }
    }
}
