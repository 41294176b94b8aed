/*
 * Holds a SmartAI's state machine. Each frame, SmartAI.Update calls UpdateStateMachine, which lets
 * SelectStates pick a state and then updates the machine; until Initialize builds the machine,
 * nothing runs.
 */
using GALMEZA.Game.AI;
using UnityEngine;

namespace GALMEZA.Game.AI
{
    public class SmartAIBehaviourBase : MonoBehaviour
    {
        public string activeState;
        public FiniteStateMachine<SmartAI, States> StateMachine;

        public bool CheckState(States state)
        {
            return state == StateMachine.GetCurrentState();
        }

        public void ChangeState(States newState)
        {
            StateMachine.ChangeState(newState);
        }

        public virtual void Initialize(SmartAI root)
        {
        }

        public void UpdateStateMachine()
        {
            if (StateMachine == null)
            {
                return;
            }

            SelectStates();
            StateMachine.Update();
        }

        public void SelectStates()
        {
            // The highest-indexed state whose IsActive is true wins; a switch waits until the
            // current state reports IsEnded, and lower states are not considered in the meantime.
            for (var i = StateMachine.Length - 1; i >= 0; i--)
            {
                var s = StateMachine[StateMachine.Keys[i]];
                if (s.IsActive())
                {
                    if (StateMachine.CurrentState != s && StateMachine.CurrentState.IsEnded())
                    {
                        StateMachine.ChangeState(s.StateID);
                    }

                    break;
                }
            }
        }
    }
}
