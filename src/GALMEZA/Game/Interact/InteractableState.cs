/*
 * Wraps one interactable as a state keyed by the interactable itself. The state is active while
 * CanInteract is true and ended as soon as it is false. Entering the state calls OnStateEnter.
 */
using GALMEZA.Game.Interact;

namespace GALMEZA.Game.Interact
{
    public class InteractableState : FSMState<InteractableStateMachine, InteractableBase>
    {
        public InteractableBase _InteractableID;
        public InteractableState(InteractableBase interactableID)
        {
            _InteractableID = interactableID;
        }
        public override InteractableBase StateID
        {
            get
            {
                return _InteractableID;
            }
        }
        public override bool IsActive()
        {
            return _InteractableID.CanInteract;
        }
        public override bool IsEnded()
        {
            return !_InteractableID.CanInteract;
        }
        public override void Enter()
        {
            _InteractableID.OnStateEnter();
        }
    }
}
