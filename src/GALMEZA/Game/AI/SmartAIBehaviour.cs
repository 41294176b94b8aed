/*
 * Concrete behaviour that owns one serialized object per state, so each can be tuned in the
 * inspector, and wires them into a state machine for its SmartAI.
 */
using UnityEngine;

namespace GALMEZA.Game.AI
{
    public class SmartAIBehaviour :SmartAIBehaviourBase
    {
        //header behaviours
        [SpaceAttribute(10)]
        [SerializeField]
        protected IdleBehaviourState _idleState = new IdleBehaviourState();
        [SerializeField]
        protected PatrolBehaviourState _patrolState = new PatrolBehaviourState();
        [SerializeField]
        protected EscapeBehaviourState _escapeState = new EscapeBehaviourState();
        [SerializeField]
        protected PursueBehaviourState _pursueState = new PursueBehaviourState();
        [SerializeField]
        protected AttackBehaviourState _attackState = new AttackBehaviourState();
        [SerializeField]
        protected EvadeBehaviourState _evadeState = new EvadeBehaviourState();
        [SerializeField]
        protected TameBehaviourState _tameState = new TameBehaviourState();
        [SerializeField]
        protected DieBehaviourState _dieState = new DieBehaviourState();
        
        
        public override void Initialize(SmartAI root)
        {
            // SmartAI.SetActive calls this on each activation, so a fresh machine replaces the old
            // one while the same state objects are registered again with the root.
            StateMachine = new FiniteStateMachine<SmartAI, States>(root);
            // SelectStates walks the machine's Keys from the last index down, so their order
            // decides which active state wins.
            StateMachine.RegisterState(_idleState);
            StateMachine.RegisterState(_patrolState);
            StateMachine.RegisterState(_escapeState);
            StateMachine.RegisterState(_pursueState);
            StateMachine.RegisterState(_attackState);
            StateMachine.RegisterState(_evadeState);
            StateMachine.RegisterState(_tameState);
            StateMachine.RegisterState(_dieState);
            // Every activation starts in Idle.
            StateMachine.ChangeState(_idleState.StateID);
        }
    }
}
