/*
 * Drives the top-down world map: a second camera that the player pans with touch axes, zooms
 * through the Hieght range and taps to pick islands. Each frame Update reads input, moves the
 * target point NeedPosition, clamps it and eases the camera toward a spot behind that point.
 * Hieght change events set NeedPosition.y through SetHieght, and SetFocus moves its ground
 * coordinates. A tap release raycasts into layer 28 and hands the hit's IslandInfo to the info
 * panel. SetActive swaps the map camera with the first-person camera and broadcasts the new state.
 */
using CnControls;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using UnityEngine;

namespace GALMEZA.Game.GlobalMap
{

    public class GlobalMapController : SingletonMonoBehaviour<GlobalMapController>
    {
        public Transform CameraTransform;
        public Transform PointerTransform;
        public Camera camera;
        public GlobalMapUIController UiController;

        public InfoPanelUIController infoPanel;

        public RangedFloatValue Hieght = new RangedFloatValue(200, 1800, 1800);
        public float Speed = 10;
        public string Horizontal = "Screen Touch X";
        public string Vertical = "Screen Touch Y";

        public Vector3 ClampRoot = new Vector3(100, 0, 100);
        public Vector3 ClampSize = new Vector3(2800, 10000, 1800);

        /// <summary>
        /// Target the camera eases toward: x and z are the ground point under view, and y is the
        /// distance kept behind that point along the camera's forward axis.
        /// </summary>
        private Vector3 NeedPosition = new Vector3(1150, 1400, 700);

        /// <summary>
        /// Raised by SetActive with the new state; WreckManager listens so it can run its event
        /// checks when the map opens.
        /// </summary>
        public static event System.Action<bool> OnGlobalMapSetActive;


        private void Start()
        {
            SetActive(false);
        }

        private void OnEnable()
        {
            Hieght.OnValueChange += SetHieght;
            // Subscribing before setting Percents lets any change notification this raises reach
            // SetHieght, so NeedPosition.y starts at the top of the Hieght range.
            Hieght.Percents = 1;
        }

        private void OnDisable()
        {
            Hieght.OnValueChange -= SetHieght;
        }

        public void SetActive(bool state)
        {
            Debug.Log("[GlobalMap] SetActive " + state);
            camera.gameObject.SetActive(state);
            // The first-person camera is toggled only when a player character exists, and it is
            // always set to the opposite of the map camera.
            if (CharacterMove.HasInstance)
                CharacterMove.Instance._firstPersonCamera._cameraTransform.gameObject.SetActive(!state);

            if (OnGlobalMapSetActive != null)
            {
                OnGlobalMapSetActive(state);
            }
        }

        public void CastRange(Vector3 position)
        {
            Ray ray = camera.ScreenPointToRay(position);
            Debug.Log("CastRange " + ray.origin);
            Debug.DrawRay(ray.origin, ray.direction * 100000, Color.white, 1);
            RaycastHit hit;

            // Only colliders on layer 28 (mask 1 << 28) are hit, up to 100000 units away.
            if (Physics.Raycast(ray, out hit, 100000, 1 << 28))
            {
                Debug.Log("Raycasted " + hit.transform.gameObject);
                var hitTransform = hit.transform;

                // The IslandInfo may sit on the hit object or on a parent; a hit without one hides
                // the panel, the same as a miss.
                var island = hitTransform.GetComponentInParent<IslandInfo>() ?? hitTransform.GetComponent<IslandInfo>();

                infoPanel.SetInfo(island);
            }
            else
            {
                infoPanel.SetInfo(null);
            }
        }

        public void SetFocus(Vector3 target)
        {
            // Only the ground coordinates change, so the current zoom height is kept.
            NeedPosition.x = target.x;
            NeedPosition.z = target.z;
        }

        private void SetHieght(float v)
        {
            NeedPosition.y = v;
        }

        public void Update()
        {
            if (CnInputManager.GetButtonUp("Map Screen Touch"))
            {
                CastRange(CnInputManager.GetButtonPossition("Map Screen Touch"));
            }

            RenderSettings.fog = !camera.gameObject.activeSelf;
            // The pan step is per frame and grows with zoom. With Speed 10, a full axis and
            // Percents 1, the target moves 10 × 1.5 = 15 units; at Percents 0 it moves only 5. The
            // target moves against the axis sign.
            NeedPosition += -CnInputManager.GetAxis(Vertical) * Vector3.forward * Speed * (.5f + Hieght.Percents);
            NeedPosition += -CnInputManager.GetAxis(Horizontal) * Vector3.right * Speed * (.5f + Hieght.Percents);

            // Clamping comes before the camera position is derived, so panning and zoom stay
            // inside the box given by ClampRoot and ClampSize.
            NeedPosition = NeedPosition.Clamp(ClampRoot, ClampSize);
            // Drops y from the target and backs off along the camera's forward axis by
            // NeedPosition.y, so the camera looks at (x, 0, z) from that distance whatever its
            // tilt.
            var position = Vector3.Scale(NeedPosition, Vector3.one - Vector3.up) + -CameraTransform.transform.forward * NeedPosition.y;
            // Each frame covers a fraction Time.deltaTime × 10 of the remaining gap, about a sixth
            // at 60 fps.
            CameraTransform.transform.position = Vector3.Lerp(CameraTransform.transform.position, position, Time.deltaTime * 10);
        }
    }
}
