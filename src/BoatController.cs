/*
 * Moves a boat the player can ride. Each frame, Update decays the speed and pushes the Rigidbody
 * forward while some speed remains. DetectColliders then decides whether the player is close
 * enough to the deck to count as aboard, parents them to the boat and updates the NavMeshAgent. A
 * click while aboard adds a push, whose sign comes from DetectDirection, and sets the yaw the boat
 * turns toward. Use teleports the player onto the deck and loads the global map scene, while
 * SetDestination steers the boat along a NavMesh path instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.AI;

using HelperSystem.Utils;

using GALMEZA.Game.Interact;
using GALMEZA.Reusable;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.Game;

[RequireComponent(typeof(Rigidbody))]
public class BoatController : InteractableBase {
    /// <summary>
    /// Raised every frame from DetectColliders with this boat and the negation of CanInteract.
    /// </summary>
    public static event Action<BoatController, bool> OnSetActive;
    /// <summary>
    /// Transforms counted as aboard, rebuilt from _nearTransformsDirty by DetectColliders each
    /// frame.
    /// </summary>
    [SerializeField]
    private List<Transform> _nearTransforms = new List<Transform>();

    /// <summary>
    /// Per-frame candidates: slot 0 holds the player when within 2 units of the deck point,
    /// otherwise null.
    /// </summary>
    [SerializeField]
    private Transform[] _nearTransformsDirty = new Transform[1];

    private Collider[] _nearColliders = new Collider[3];

    public int LayerToCast = 30;

    private Rigidbody _rigidbody;

    [Space(10)]
    public RangedFloatValue _durability = new RangedFloatValue(0, 100, 100);

    public float PushPower = 5.0f;
    [SerializeField]
    private BoxCollider _boxCollider;

    [Range(0, 1f)]
    public float BrakingFactor = 1f;

    [Range(0, 1f)]
    public float AngularFactor = 0.3f;

    [SerializeField]
    private Transform[] _syncTransforms = new Transform[0];

    private Quaternion _targetRotation;

    private float _currentSpeed;

    private const float ROTATION_FACTOR = 0.3f;

    /// <summary>
    /// A 180-degree turn about Y, used to aim the boat opposite the player's target root when the
    /// speed is not positive.
    /// </summary>
    public static readonly Quaternion BackQuaternion = new Quaternion(0, 1, 0, 0);

    private Vector3 _lastFramePosition;

    public int syncTimes = 0;
    /// <summary>
    /// Number of consecutive Sync calls with nobody aboard that are counted before _syncTransforms
    /// is replaced.
    /// </summary>
    public const int SyncTimes = 3;

    public override bool CanInteract {
        get {
            // True only when the list has a first entry and that entry compares equal to null.
            return _nearTransforms.Count > 0 && _nearTransforms[0] == null;
        }
    }

    public override IconPath IconName {
        get {
            return IconPath.BoatIcon;
        }
    }

    public override void Use() {

        // Places the player one collider height above the boat's pivot before the scene change.
        CharacterMove.Instance.transform.position = transform.position + transform.up * _boxCollider.size.y;

        TipsController.Instance.SetTip("Tap the screen to move.", false);

        StartCoroutine(SceneLoader.Loading("GlobalMap", () => {
            GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.GlobalMapUIController);
        }));
    }

    [HeaderAttribute("AutoPath")]
    [SerializeField]
    public NavMeshAgent _agent;

    public Rigidbody BoatRigidbody {
        get {
            if (!_rigidbody) {
                _rigidbody = GetComponent<Rigidbody>();
            }

            return _rigidbody;
        }
    }

    private void OnEnable() {
        UserControl.OnClicked += Init;
    }

    private void OnDisable() {
        UserControl.OnClicked -= Init;
    }

    /// <summary>
    /// Click handler. The click position is ignored, and only a player already in _nearTransforms
    /// can push.
    /// </summary>
    private void Init(Vector3 vector) {
        if (!_nearTransforms.Contains(CharacterMove.Instance.transform)) {
            return;
        }

        Debug.Log("[BOAT INIT]");

        // Clicks accumulate speed, e.g. two clicks facing forward with PushPower 5 give 10 before
        // decay.
        _currentSpeed += PushPower * DetectDirection(CharacterMove.Instance.transform);

        // Only the yaw is kept, so the hull stays level while turning.
        _targetRotation = _currentSpeed > 0 ? CharacterMove.Instance._targetManager._targetRoot.rotation : CharacterMove.Instance._targetManager._targetRoot.rotation * BackQuaternion;
        _targetRotation = Quaternion.Euler(0, _targetRotation.eulerAngles.y, 0);
    }

    /// <summary>
    /// Returns +1 when the mover faces along the boat and -1 when against it. Facing the same way
    /// gives squared distances 0 and 4, so Sign(4) = +1, and facing opposite gives 4 and 0, so -1.
    /// Perpendicular gives 2 and 2, and Mathf.Sign(0) is +1.
    /// </summary>
    private float DetectDirection(Transform moverTransform) {
        var forward = (moverTransform.forward - transform.forward).sqrMagnitude;
        var nagativeForward = (moverTransform.forward + transform.forward).sqrMagnitude;

        return Mathf.Sign(nagativeForward - forward);
    }

    private void DetectColliders() {
        // Distance from the player to a point one collider height above the pivot; under 2 units
        // counts as aboard.
        var dist = (CharacterMove.Instance.transform.position - (transform.position + transform.up * _boxCollider.size.y)).magnitude;

        if (dist < 2f) {
            _nearTransformsDirty[0] = CharacterMove.Instance.transform;
        } else {
            _nearTransformsDirty[0] = null;
        }

        // The index advances only when an entry is kept, because Remove shifts later entries down.
        for (int i = 0; i < _nearTransforms.Count;) {
            var nearTransform = _nearTransforms[i];

            if (_nearTransformsDirty.Contains(nearTransform)) {
                i++;
                continue;
            }

            nearTransform.SetParent(null);
            _nearTransforms.Remove(nearTransform);
        }

        // A candidate already listed is parented so it rides along; a new one is only added, so
        // parenting starts on the following frame.
        foreach (var item in _nearTransformsDirty) {
            if (item == null) { continue; }

            if (_nearTransforms.Contains(item)) {
                item.SetParent(transform);     
                continue;
            }
            _nearTransforms.Add(item);
        }

        if (OnSetActive != null)
            OnSetActive(this, !CanInteract);

        // A true argument enables the agent and clears its path; false leaves the agent unchanged.
        StopNavagent(CanInteract);
    }

    void Update() {
        // Pulls height toward 0 in proportion to itself, e.g. y = 1 at deltaTime 0.02 becomes
        // 0.98.
        transform.position -= Vector3.up * transform.position.y * Time.deltaTime;
        // Speed decays by the frame fraction, e.g. 5 becomes 4.9 at deltaTime 0.02; movement stops
        // below 0.03 in magnitude.
        _currentSpeed = Mathf.Lerp(_currentSpeed, 0, Time.deltaTime);

        if (Mathf.Abs(_currentSpeed) > 0.03f) {
            RigidbodyMove(CharacterMove.Instance.transform);
        }

        // Stored as the reference Sync uses for the per-frame offset.
        _lastFramePosition = transform.position;

        DetectColliders();
    }

    private void Move(Transform moverTransform) {
        moverTransform.SetParent(transform);

        var positionOffset = transform.position - _lastFramePosition;

        transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation, Time.deltaTime * Mathf.Abs(_currentSpeed) * ROTATION_FACTOR);

        if (_nearTransforms.Contains(CharacterMove.Instance.transform)) {
            moverTransform.position += positionOffset;
        }

        BoatRigidbody.MovePosition(transform.position + transform.forward * Time.deltaTime * _currentSpeed * BrakingFactor);
    }

    private void RigidbodyMove(Transform moverTransform) {
        StopNavagent(true);

        // The turn rate scales with speed, so a slow boat barely turns.
        transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation, Time.deltaTime * Mathf.Abs(_currentSpeed) * ROTATION_FACTOR);

        // VelocityChange ignores mass. A negative speed accelerates the boat backwards along its
        // heading.
        BoatRigidbody.AddForce(transform.forward * Time.deltaTime * _currentSpeed * BrakingFactor, ForceMode.VelocityChange);
    }
    
    /// <summary>
    /// Each synced transform is parented only while the boat rotates, so it swings with the hull.
    /// Its parent is then restored, and if the player is aboard it is shifted by the distance moved
    /// since _lastFramePosition.
    /// </summary>
    public void Sync() {
        Debug.Log("_syncTransforms: " + _syncTransforms.Length);
        foreach (var syncTransform in _syncTransforms) {
            var parent = syncTransform.parent;

            syncTransform.SetParent(transform);

            var positionOffset = transform.position - _lastFramePosition;

            transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation, Time.deltaTime * Mathf.Abs(_currentSpeed) * ROTATION_FACTOR);

            syncTransform.SetParent(parent);

            if (_nearTransforms.Contains(CharacterMove.Instance.transform)) {
                syncTransform.position += positionOffset;
            }
        }

        // With SyncTimes 3, empty calls count 1, 2 and 3; the fourth replaces the array with a
        // copy of the empty list and resets the count. Any call with someone aboard resets the
        // count to 0.
        if (_nearTransforms.Count == 0) {
            if (syncTimes < SyncTimes) {
                syncTimes++;
            } else {
                _syncTransforms = _nearTransforms.ToArray();
                syncTimes = 0;
            }
        } else {
            syncTimes = 0;
        }

        Debug.Log(syncTimes + " _syncTransforms Past: " + _syncTransforms.Length);
    }

    [SerializeField]
    private int shift = 3;

    void OnDrawGizmos() {
        // Draws a box half the collider's size, raised by a tenth of its height.
        Gizmos.DrawWireCube(transform.position + _boxCollider.center + transform.up * _boxCollider.size.y / 10, _boxCollider.size / 2);
    }

    private NavMeshHit _navHit;

    /// <summary>
    /// Returns the zero vector when no agent is assigned. The sample searches up to 10000 units on
    /// the area mask with bit 'shift' set (bit 3 by default). On a miss, the returned point is
    /// whatever _navHit held from the previous call.
    /// </summary>
    public Vector3 SetDestination(Vector3 targetPosition, float speed = 10) {
        if (!_agent) {
            return new Vector3();
        }

        StopNavagent(true);

        _agent.speed = speed;

        if (NavMesh.SamplePosition(targetPosition, out _navHit, 10000, 1 << shift)) {
            _agent.SetDestination(_navHit.position);
        } else {
            Debug.Log("[BoatController] Sample Position Not Found");
        }

        return _navHit.position;
    }

    public void StopNavagent(bool state) {
        if (state) {
            _agent.enabled = true;

            // ResetPath needs the agent on a NavMesh, so an agent off the mesh is only enabled.
            if (!_agent.isOnNavMesh) {
                return;
            }

            _agent.ResetPath();
        }
    }
}
