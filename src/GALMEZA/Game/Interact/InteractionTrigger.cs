/*
 * Use starts a hold on the interactable InteractionController aims at, and Update feeds frame time
 * to Hold, which fills the icon, cancels on an aim change and calls Use once InteractTime is
 * reached.
 */
using GALMEZA.Patterns;
using UnityEngine;

namespace GALMEZA.Game.Interact
{
    /// <summary>
    /// The use action: the aimed interactable is used once it has been held in aim for its InteractTime,
    /// the icon filling meanwhile. Aiming elsewhere cancels.
    /// </summary>
    public class InteractionTrigger : Singleton<InteractionTrigger>
    {
        private InteractableBase _target;
        private float _time;

        public void Use()
        {
            _target = InteractionController.Instance.Target;
            _time = 0;
            // Checking at once means an InteractTime of zero or less uses the target within this
            // call.
            Hold(0);
        }

        private void Update()
        {
            if (_target != null)
                Hold(Time.deltaTime);
        }

        private void Hold(float deltaTime)
        {
            if (_target == null)
                return;
            if (_target != InteractionController.Instance.Target)
            {
                Stop();
                return;
            }
            _time += deltaTime;
            float interactTime = _target.InteractTime;
            // With InteractTime 2, after 0.5 s the icon shows a fill of 0.25.
            if (_time < interactTime)
            {
                if (_target.Icon != null)
                    _target.Icon.SetFill(_time / interactTime);
                return;
            }
            // Clearing before Use means a Use that starts a new hold is not wiped by Stop.
            InteractableBase target = _target;
            Stop();
            target.Use();
        }

        private void Stop()
        {
            if (_target != null && _target.Icon != null)
                _target.Icon.SetFill(0);
            _target = null;
        }
    }
}
