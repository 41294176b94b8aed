/*
 * Drives the first-person player each frame and saves and restores its pose. Update caches the
 * frame time and adds the "State" axis to MoveState. LateUpdate reads the movement axes from
 * CnInputManager and passes them in turn to the moving, swimming, flying, jumping and sliding
 * parts, then updates look IK, the look target, hand IK and the camera. FixedUpdate refreshes
 * whether a jump is possible, and SaveController events write and read position and rotation as
 * text keys per save id.
 */
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;
using GALMEZA.Game;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(Animator))]
public class CharacterMove : SingletonMonoBehaviour<CharacterMove>, ISaveObject
{

    [Header("General")]
    [SerializeField]
    public CharacterController Cc;
    public Animator _animator;

    [SerializeField]
    public TargetManager _targetManager;
    [SerializeField]
    public FirstPersonCamera _firstPersonCamera;

    [SerializeField]
    public Moving moving;
    [SerializeField]
    public Swiming _swiming;
    [SerializeField]
    public Flying flying;

    [SerializeField]
    public Jumping _jumping;
    [SerializeField]
    private Sliding _sliding;

    [SerializeField]
    private LookAtIK _bodyLookIK;
    [SerializeField]
    public HandsIKManager aimIk;

    float _deltaTime;
    /// <summary>
    /// Set to 1 or 0 when the run event fires, then shifted each frame by the "State" axis, and
    /// passed to moving.Move.
    /// </summary>
    public float MoveState = 0;

    float _horizontalInput;
    float _verticalInput;

    public bool DoLookIk = true;
    public bool DoHandsIk = true;


    public void OnEnable()
    {
        // Subscriptions here are undone in OnDisable, so a disabled player gets no run, save or
        // load events.
        UserControl.onSetRun += OnRunRecieved;
        SaveController.OnLoad += OnLoadHandler;
        SaveController.OnSave += OnSaveHandler;
    }

    public void OnDisable()
    {
        UserControl.onSetRun -= OnRunRecieved;
        SaveController.OnLoad -= OnLoadHandler;
        SaveController.OnSave -= OnSaveHandler;
    }

    public void OnSaveHandler(int id)
    {
        // Vectors are stored in their ToString text form and read back with ToVector.
        var dict = new Dictionary<string, string>() {
                { "PlayerPosition", transform.position.ToString() },
                { "PlayerRotation", transform.eulerAngles.ToString() },
            };
        SaveController.WriteKey<string>(dict, id);
    }

    public void OnLoadHandler(int id)
    {
        var position = SaveController.GetKey<string>("PlayerPosition", id).ToVector(default);
        // A loaded position of exactly zero is taken as no saved position and leaves the player
        // where it is; the rotation is applied either way.
        if (position != Vector3.zero)
            PlayerStats.Instance.transform.position = position;
        PlayerStats.Instance.transform.eulerAngles = SaveController.GetKey<string>("PlayerRotation", id).ToVector(default);
        // Copies the loaded facing into the target manager's rotation so the two agree.
        _targetManager._targetRotarion = PlayerStats.Instance.transform.eulerAngles;
    }

    void OnRunRecieved(bool state)
    {
        MoveState = state ? 1 : 0;
    }

    void Start()
    {
        _animator = GetComponent<Animator>();
        Cc = GetComponent<CharacterController>();
        // Both IK components are disabled so they do not update on their own; LateUpdate updates
        // them by hand, after movement.
        _bodyLookIK.enabled = false;
        aimIk.enabled = false;
    }

    void Update()
    {
        // Cached here and used by the LateUpdate steps.
        _deltaTime = Time.deltaTime;
        MoveState += CnControls.CnInputManager.GetAxis("State");
    }

    void OnAnimatorIK()
    {
    }

    public float HorizontalInput { get { return _horizontalInput; } }
    public float VerticalInput { get { return _verticalInput; } }

    void LateUpdate()
    {
        // Swimming is on while the camera is below the water level plus swimOffset, and jumping is
        // on exactly when swimming is off.
        _swiming.Enabled = _firstPersonCamera._cameraTransform.position.y < _swiming.WaterLevel.y + _swiming.swimOffset;
        _jumping.Enabled = !_swiming.Enabled;

        _horizontalInput = CnControls.CnInputManager.GetAxis("Horizontal");
        _verticalInput = CnControls.CnInputManager.GetAxis("Vertical");

        // Movement runs before the IK, target and camera updates so those read this frame's
        // position.
        moving.Move(_animator, transform, _verticalInput, _horizontalInput, MoveState, _deltaTime);

        _swiming.Swim(_animator, Cc, _firstPersonCamera._cameraTransform, _verticalInput, _horizontalInput, _deltaTime);

        flying.Move(Cc, _targetManager._targetRoot, _verticalInput, _horizontalInput, _deltaTime);

        _jumping.Jump(Cc, CnControls.CnInputManager.GetButtonDown("Jump"), _deltaTime);

        _sliding.Slide(Cc, _deltaTime);


        if (_bodyLookIK && DoLookIk) _bodyLookIK.GetIKSolver().Update();
        _targetManager.RotateTarget(CnControls.CnInputManager.GetAxis("Screen Touch Y"), CnControls.CnInputManager.GetAxis("Screen Touch X"), _deltaTime);
        _targetManager.UpdateTarget();

        if (aimIk && DoHandsIk) aimIk.LateUpdate();

        _firstPersonCamera.LookAt(_deltaTime);
    }

    void FixedUpdate()
    {
        _jumping.FixedUpdateCanJump(Cc);
    }

}
