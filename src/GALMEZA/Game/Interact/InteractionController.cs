using System.Collections.Generic;
using GALMEZA.Patterns;
using UnityEngine;

namespace GALMEZA.Game.Interact
{
    /// <summary>
    /// Finds the interactable under the player's aim (the screen centre) or touch, within reach, and shows the
    /// icon of the aimed one.
    /// </summary>
    public class InteractionController : Singleton<InteractionController>
    {
        public GameObject iconPrefab;
        [SerializeField] private float _distance = 3f;
        [SerializeField] private float _radius = 0.2f;

        private readonly Dictionary<IconPath, Material> _materials = new Dictionary<IconPath, Material>();

        /// <summary>
        /// The aimed interactable, updated every frame; null when there is none.
        /// </summary>
        public InteractableBase Target { get; private set; }

        public Material GetMaterial(IconPath path)
        {
            if (!_materials.TryGetValue(path, out Material material) || material == null)
            {
                material = Resources.Load<Material>("Icons/" + path);
                _materials[path] = material;
            }
            return material;
        }

        /// <summary>
        /// The nearest interactable that can be used now along the ray through the screen position, or null.
        /// </summary>
        public InteractableBase CanInteract(Vector3 position)
        {
            Camera camera = Camera.main;
            if (camera == null)
                return null;
            RaycastHit[] hits = Physics.SphereCastAll(camera.ScreenPointToRay(position), _radius, _distance, ~0, QueryTriggerInteraction.Collide);
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            foreach (RaycastHit hit in hits)
            {
                InteractableBase interactable = hit.collider.GetComponentInParent<InteractableBase>();
                if (interactable != null && interactable.CanInteract)
                    return interactable;
            }
            return null;
        }

        private void Update()
        {
            InteractableBase target = CanInteract(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            if (target == Target)
                return;
            if (Target != null)
                Target.DespawnIcon();
            Target = target;
            if (Target != null)
                Target.SpawnIcon();
        }
    }
}
