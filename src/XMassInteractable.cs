/*
 * A tree that runs a 24-hour timer saved per instance and plays audio when used. The first use
 * with no saved timer starts the timer and shows a world canvas, and PlayerStats updates then
 * refresh the countdown. The material's overlay vector eases toward 10 when a saved timer is
 * restored and back to 0 on expiry. At expiry the save key is removed and the DropBase is made
 * pickable.
 */
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Game.Interact;
using System;
using UnityEngine;
using GALMEZA.Game;
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using GALMEZA.Reusable.Scriptable;
using GALMEZA.Game.SaveLoadModule;
using GameItems;

public class XMassInteractable : InteractableBase
{
    public AudioSource _source;
    public AudioSource Source {
        get {
            if (_source == null) {
                _source = GetComponent<AudioSource>();
            }

            if (_source == null) {
                _source = gameObject.AddComponent<AudioSource>();
            }

            return _source;
        }
    }

    public override IconPath IconName {
        get {
            return IconPath.XMass;
        }
    }

    public override bool CanInteract {
        get {
            return gameObject.activeInHierarchy;
        }
    }

    public override float InteractTime {
        get {
            return 0.25f;
        }
    }

    public AudioEvent _AudioEvent;

    public override void Use() {
        // A use while sound plays only stops it; the timer is untouched.
        if (Source.isPlaying) {
            Source.Stop();
            return;
        }

        // A timer starts only when none is saved, so repeated uses keep the existing end time.
        if (!IsGrowing) {
            InitializeProcess();
        }

        if (_AudioEvent != null) {
            _AudioEvent.Play(Source);
        }
    }

    public Material MaterialLerp;
    public IEnumerator _lerpTo;
    public void Lerp(float value) {
        // Stopping the previous coroutine keeps a single easing running, and the latest target
        // wins.
        if (_lerpTo != null) {
            StopCoroutine(_lerpTo);
        }

        _lerpTo = LerpTo(value);
        StartCoroutine(_lerpTo);
    }

    public IEnumerator LerpTo(float value) {
        Debug.Log("Lerp started: " + value);

        var start = MaterialLerp.GetVector("_OverlayDirection");

        while (Math.Abs(start.y - value) > .1f) {
            // Each frame moves y by deltaTime/60 of the gap, about 1/60 per second. Going from 10
            // to within 0.1 of 0 takes about 60 × ln(100) ≈ 276 seconds.
            start.y = Mathf.Lerp(start.y, value, Time.deltaTime / 60);
            MaterialLerp.SetVector("_OverlayDirection", start);
            yield return null;
        }

        Debug.Log("Lerp finished: " + value);
    }

    public DropBase _dropBase;
    public DropBase DropBase {
        get {
            if (_dropBase == null) {
                _dropBase = GetComponent<DropBase>();
            }

            if (_dropBase == null) {
                _dropBase = gameObject.AddComponent<DropBase>();
            }

            return _dropBase;
        }
    }

    public void InitializeProcess() {
        Debug.Log("InitializeFarm");
        InitializePlant();
        SetTime();
    }

    public void OnEnable() {
        // Subscribed on every enable and removed on disable; UpdateProgress does nothing while no
        // timer is saved.
        PlayerStats.OnPlayerUpdate += UpdateProgress;
        Base.SetLayer(gameObject, LayerEnum.GameInteractable);
    }

public void Start() {
        Initialize();
    }
    public override void Initialize() {
        base.Initialize();

        CheckSavedData();
    }
    public override void OnStateEnter() {
        // After the drop is picked up, this clears the keep mark and removes the save so Use can
        // start a new timer.
        if (DropBase.DontDestroyOnUse && !DropBase.IsPickupAble) {
            GoogleAnalyticsService.SendEvent("Farm", "Pickuped");
            DropBase.DontDestroyOnUse = false;
            Delete();
        }
    }
    public void OnDisable() {
        PlayerStats.OnPlayerUpdate -= UpdateProgress;
    }

    public void SetTime() {
        GrowTime = TimeManager.CurrentDateTime.AddHours(WAIT_HOURS);
    }

    public GameObject worldTimeCanvas;

    public const float WAIT_HOURS = 24;

    [SerializeField]
    private SimpleWorldCanvas _canvas;

    public void CheckSavedData() {
        if (InstanceSave && IsGrowing) {
            // Restoring a running timer starts easing the overlay toward 10.
            Lerp(10);
            InitializePlant();
        }
    }

    public void InitializePlant() {
        if (_canvas == null) {
            GameObject spawnedObject = SmartPool.Instance.Spawn(worldTimeCanvas, transform.position, Quaternion.identity);
            spawnedObject.transform.SetParent(transform);
            _canvas = spawnedObject.GetComponent<SimpleWorldCanvas>();
            _canvas.Init(Camera.main);
        }

        GoogleAnalyticsService.SendEvent("XmassTree", "IsGrowing", IsGrowing.ToString(), 0);

        _canvas.gameObject.SetActive(true);
    }

    public void UpdateProgress() {
        if (IsGrowing) {
            var timeSpan = GrowTime - TimeManager.CurrentDateTime;

            if (timeSpan.TotalSeconds > 0) {
                var stringTimeSpan = timeSpan.ToString().Split(new char[] { '.' })[0];

                _canvas.SetText(stringTimeSpan);
                // The fill is the elapsed share of 24 hours; with 12 hours left, 1 - 43200/86400 =
                // 0.5.
                _canvas.SetFill(1f - (float)timeSpan.TotalSeconds / (3600f * WAIT_HOURS));

            } else if (IsGrowing) {
                // Runs once on expiry: the overlay eases back to 0 and the key is deleted. After
                // that IsGrowing is false, so later updates skip this block.
                if (!DropBase.IsPickupAble) {
                    Lerp(0);
                    Delete();
                    DropBase.Initialize(string.Empty, true, null, (Game.DataBase.SourceDrop[])null);
                }
                DropBase.DontDestroyOnUse = true;
                DropBase.IsPickupAble = true;
            }
        }
    }

    public const string XMAS_KEY = "XMAS_TREE_TIME";

    public DateTime _growTime;

    public DateTime GrowTime {
        get {
            // Parsed once from the save. It reads the _instanceSave field directly, so the
            // InstanceSave property must have been read first, as IsGrowing does.
            if (_growTime == default(DateTime)) {
                _growTime = DateTime.Parse(SaveController.GetKey<string>(XMAS_KEY + _instanceSave.HandlerId, SaveController.GlobalSaveId));
            }

            return _growTime;
        }

        // Saving the end time is what makes IsGrowing true.
        set {
            _growTime = value;
            SaveController.WriteKey(XMAS_KEY + InstanceSave.HandlerId, value.ToString(), SaveController.GlobalSaveId);
        }
    }

    public bool IsGrowing {
        get {
            return SaveController.HasKey(XMAS_KEY + InstanceSave.HandlerId, SaveController.GlobalSaveId);
        }
    }

    /// <summary>
    /// Removing the key ends the timer; the canvas is hidden if it exists.
    /// </summary>
    void Delete() {
        if (_canvas) {
            _canvas.gameObject.SetActive(false);
        }

        SaveController.DeleteKey(XMAS_KEY + InstanceSave.HandlerId, SaveController.GlobalSaveId);
    }

#region 'Autosetup'
    [SerializeField]
    private InstanceSave _instanceSave;
    /// <summary>
    /// Finds or adds the component whose HandlerId keeps this tree's key separate.
    /// </summary>
    public InstanceSave InstanceSave {
        get {
            if (_instanceSave == null) {
                _instanceSave = GetComponent<InstanceSave>();
            }

            if (_instanceSave == null) {
                _instanceSave = gameObject.AddComponent<InstanceSave>();
            }

            return _instanceSave;
        }
    }
#endregion
}
