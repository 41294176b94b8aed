/*
 * Base for things the player can interact with. Nothing is interactable until a subclass overrides
 * CanInteract. A pooled icon spawned above the object shows the material chosen by IconName.
 */
using UnityEngine;

namespace GALMEZA.Game.Interact {
    public class InteractableBase : MonoBehaviour, IInteractable
    {
        public virtual bool CanInteract {
            get {
                return false;
            }
        }
        public virtual InteractionIcon Icon { get; set; }
        [SerializeField]
        private Renderer _interactIconRender;
        public Renderer InteractIconRender {
            get {
                // Fetched from the current icon, so Icon must be spawned before this is read.
                if (_interactIconRender == null) {
                    _interactIconRender = Icon.GetComponent<MeshRenderer>();
                }
                return _interactIconRender;
            }
        }
        [SerializeField]
        private Vector3 Offset = Vector3.up;
        public virtual void Initialize() {
        }
        public virtual void OnStateEnter()
        {
        }
        public virtual IconPath IconName {
            get {
                return IconPath.TakeIcon;
            }
        }
        public virtual float InteractTime {
            get {
                return 0;
            }
        }
        public virtual void SpawnIcon()
        {
            // Only one icon at a time; calling again while one exists does nothing.
            if (Icon != null)
            {
                return;
            }
            Icon = SmartPool.Instance.Spawn(InteractionController.Instance.iconPrefab, transform.position + Offset, Quaternion.identity).GetComponent<InteractionIcon>();
            Icon.transform.SetParent(transform);
            // IconName is read only here, so a change in it shows only after the icon is
            // respawned.
            Icon.Init(InteractionController.Instance.GetMaterial(IconName));
        }
        public virtual void DespawnIcon()
        {
            if (Icon == null)
            {
                return;
            }
            SmartPool.Instance.Despawn(Icon.gameObject);
            Icon = null;
            // Clearing the cached renderer makes it be fetched again from the next icon.
            _interactIconRender = null;
        }
        public virtual void Use()
        {
        }
    }
}
