/*
 * Combines several interactables on one object into one. Each is registered as a state and
 * disabled, and every CanInteract query reselects the current state. Use, IconName and
 * InteractTime forward to the current state's interactable, and the shared icon is respawned when
 * the state changes.
 */
using UnityEngine;

namespace GALMEZA.Game.Interact {
    public class InteractableStateMachine : InteractableBase
    {
        public InteractableBase[] allInteractable;
        FiniteStateMachine<InteractableStateMachine, InteractableBase> finiteStateMachine;
        public string CurrentState;
        public void Start()
        {
            InitializeStateMachine();
        }
        public void InitializeStateMachine()
        {
            finiteStateMachine = new FiniteStateMachine<InteractableStateMachine, InteractableBase>(this);
            foreach (InteractableBase interactable in allInteractable)
            {
                finiteStateMachine.RegisterState(new InteractableState(interactable));
                // Disabling the component calls its OnDisable and stops its per-frame callbacks,
                // so Initialize is called here explicitly.
                interactable.enabled = false;
                interactable.Initialize();
            }
        }
        public override void Use()
        {
            finiteStateMachine.CurrentState.StateID.Use();
        }
        [ContextMenu("SelectStates")]
        public void SelectStates()
        {
            if (finiteStateMachine != null)
            {
                // Scans from the highest key index down and stops at the first active state, so
                // later entries take priority; with two active states, index 1 wins. It switches
                // only when there is no current state or the current one has ended. An active
                // current state is kept even if a later one is active too.
                for (int i = finiteStateMachine.Length - 1; i >= 0; i--)
                {
                    var tempState = finiteStateMachine[finiteStateMachine.Keys[i]];
                    if (tempState.IsActive())
                    {
                        if ((finiteStateMachine.CurrentState == null || finiteStateMachine.CurrentState != tempState && finiteStateMachine.CurrentState.IsEnded()))
                        {
                            CurrentState = tempState.StateID.IconName.ToString();
                            if (finiteStateMachine.CurrentState != null)
                                DespawnIcon();
                            // The state changes before SpawnIcon because IconName reads the
                            // current state.
                            finiteStateMachine.ChangeState(tempState.StateID);
                            SpawnIcon();
                        }
                        break;
                    }
                }
            }
        }
        public override bool CanInteract {
            get {
                if (!enabled)
                {
                    return false;
                }
                // Selection runs on every query, so reading CanInteract is what advances the
                // machine.
                SelectStates();
                return finiteStateMachine.CurrentState != null ? finiteStateMachine.CurrentState.StateID.CanInteract : false;
            }
        }        
        public override IconPath IconName {
            get {
                // Requires a selected state, which a prior CanInteract query provides.
                return finiteStateMachine.CurrentState.StateID.IconName;
            }
        }
        public override float InteractTime {
            get {
                return finiteStateMachine.CurrentState.StateID.InteractTime;
            }
        }
    }
}
