using System;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// The fallback, always active: the animal stands still and heals.
    /// </summary>
    [Serializable]
    public class IdleBehaviourState : SmartAIBehaviourState
    {
        public override States StateID => States.Idle;

        public override bool IsActive() => true;

        public override void Enter()
        {
            Stop();
        }

        public override void Execute()
        {
            Regenerate();
        }
    }
}
