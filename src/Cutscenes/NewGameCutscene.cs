/*
 * Runs the new-game tutorial as one coroutine, started from Start through Run. It puts the
 * character into a cutscene pose, hides most of the game controls, loads the helper scene
 * additively and fades in the background. It then steps through looking, moving to the chest and
 * opening it, reporting a helper event at the start of each phase and waiting for touch input, a
 * distance check or the helper's use flag. Between phases it turns on only the controls the next
 * phase needs and blends the move state, animator layer 1 and aim IK weight. At the end it
 * restores the game canvas and the character settings, then Complete swaps the cutscene character
 * for a freshly spawned player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CnControls;
using Game;
using Game.DataBase;
using GameItems;
using HelperSystem;
using HelperSystem.Actions;
using JetBrains.Annotations;
using GALMEZA.Game;
using GALMEZA.Game.Chests;
using GALMEZA.Game.Interact;
using GALMEZA.Game.UI;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Cutscenes
{
    public class NewGameCutscene : AbstractCutscene
    {
        /// <summary>
        /// PlayerPrefs key whose presence, not its stored value, marks the tutorial as finished.
        /// </summary>
        public const string TUTORIAL_KEY = "TUTORIAL_DONE";
        
        public GameObject character;
        public GameObject head;
        public Transform characterRoot;
        public Animator Animator;
        public CharacterMove characterMove;

        private bool _cachedHelperState;
        [SerializeField] private Player_Scr _cutscenePlayer;
        [SerializeField] private Transform _chestPlayerPos;
        [SerializeField] private Transform _lookTarget;
        [SerializeField] private DropBase _fakeChestWithLoot;
        [SerializeField] private GameObject _fakeCanvas;
        [SerializeField] private Image _background;
        /// <summary>
        /// Read only by IsLookTutorComplete.
        /// </summary>
        private bool _waitForTutorComplete = true;
        [SerializeField] private float _distanceToChest = 2.0f;
        private GameObject _gamePlayer;
        [SerializeField] Camera _helperCamera;
        [SerializeField] private Transform _defaultDot;
        /// <summary>
        /// Start time of the current SlowDownMovement run, compared against Time.time.
        /// </summary>
        private float _moveTimer;
        private IEnumerator _mainIE;

        /// <summary>
        /// Reads true as soon as the key exists, so any stored string counts; setting false deletes
        /// the key.
        /// </summary>
        public static bool IsDone {
            get { return PlayerPrefs.HasKey(TUTORIAL_KEY); }
            set {
                if (value) PlayerPrefs.SetString(TUTORIAL_KEY, "true");
                else PlayerPrefs.DeleteKey(TUTORIAL_KEY);
            }
        }


        private void Start() {
            // Sets the day cycle to 0.3 only when a DayCycleManager exists in the loaded scenes.
            if (DayCycleManager.Instance)
                DayCycleManager.Instance.DayCycle.Percents = 0.3f;
            Run();
        }

        public Vector3 GetPlayerPosition()
        {
            // Reads the position of the cutscene player's animator object, not characterMove.
            return _cutscenePlayer.anim.transform.position;
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public void PresetCharacter()
        {
            character.transform.position = characterRoot.position;
            // Layer 1 starts at weight 0 and MoveState at -3. The tutorial later raises MoveState
            // to -2 after the look phase, then to -1, then past 1 before RevertCharacter sets it
            // to 0.
            Animator.SetLayerWeight(1, 0);
            characterMove.MoveState = -3;
            characterMove.aimIk.UseWeight = true;
            characterMove.aimIk.Weight = 0;
            characterMove.DoLookIk = false;
            characterMove.moving.EnableAdditiveRotate = false;
            characterMove._targetManager.EnableYClamp = true;
        }

        public void RevertCharacter()
        {
            // Clears the new-game flag before the player is respawned.
            GlobalGameManager.IsNewGame = false;
            Animator.SetLayerWeight(1, 1);
            characterMove.MoveState = 0;
            characterMove.aimIk.UseWeight = true;
            characterMove.aimIk.Weight = 0;
            characterMove.DoLookIk = true;
            characterMove.moving.EnableAdditiveRotate = true;
            characterMove._targetManager.EnableYClamp = false;
        }

        public void SetDefaultCanvas() {
            // Reports phase 4 and undoes the control hiding done at the start of MainCoroutine.
            // HideOnRelease goes back to true after being false during the tutorial.
            HelperController.Instance.EventListener.ReportEvent(HelperEventType.TutorialPhase4);
            var gameCanvas = GameUIManager.Instance.UIControllers.FirstOrDefault(x => x is GameCanvasUIController) as GameCanvasUIController;
            gameCanvas.Hud.SetActive(true);
            gameCanvas.UserControlls.gameObject.SetActive(true);
            gameCanvas.UserControlls.Joystick.gameObject.SetActive(true);
            gameCanvas.UserControlls.Joystick.HideOnRelease = true;
            gameCanvas.UserControlls.TouchPad.SetActive(true);
            gameCanvas.UserControlls.AttackPanel.SetActive(true);
            gameCanvas.UserControlls.UseButton.SetActive(true);
        }

        public override void Run()
        {
            PresetCharacter();
            _mainIE = MainCoroutine();
            StartCoroutine(_mainIE);
        }

        public override void Run(object data)
        {
        }

        public override void Stop(bool callComplete)
        {
        }

        private IEnumerator MainCoroutine()
        {
            // Points the location manager at the current character before anything else runs.
            LocationManager_v2.instance.player = CharacterMove.Instance.transform;
            // The chest cannot be picked up until the hand rests on it.
            _fakeChestWithLoot.IsPickupAble = false;
            
            GoogleAnalyticsService.SendEvent("Game", "Tutorial","1");
            
            // With no active UI controller, only the controls switched on below are shown.
            GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.None);

            // Get Gamecanvas from GameUIManager
            var gameCanvas = GameUIManager.Instance.UIControllers.FirstOrDefault(x => x is GameCanvasUIController) as GameCanvasUIController;
            gameCanvas.Hud.SetActive(false);
            gameCanvas.UserControlls.gameObject.SetActive(true);
            gameCanvas.UserControlls.Joystick.gameObject.SetActive(false);
            gameCanvas.UserControlls.Joystick.HideOnRelease = false;
            gameCanvas.UserControlls.AttackPanel.SetActive(false);
            gameCanvas.UserControlls.UseButton.SetActive(false);
            // Waits for the nested LoadHelper coroutine, so helper events below only start once
            // the helper scene is loaded and cleaned.
            yield return LoadHelper();

            //Set fake canvas
            SetFakeCanvasState(true);
            head.SetActive(false);
            // The fake canvas stays up only while the background alpha fade runs.
            yield return Base.AlphaFade(_background, -1);
            SetFakeCanvasState(false);


            //Look_Suggest_Code_Block
            yield return LookTutorial();
            // The look phase is done; MoveState -2 and the joystick allow walking.
            characterMove.MoveState = -2;
            gameCanvas.UserControlls.Joystick.gameObject.SetActive(true);
            GoogleAnalyticsService.SendEvent("Game", "Tutorial","2");

            yield return MovementTutorial();
            Animator.SetInteger("WeaponArmed", -1);
            // Blends MoveState from -2 toward -1. Layer weight 2 + MoveState maps -2 to 0 and -1
            // to 1.
            while (Math.Abs(characterMove.MoveState - -1f) > 0.05f)
            {
                characterMove.MoveState = Mathf.Lerp(characterMove.MoveState, -1, Time.deltaTime / 5f);
                Animator.SetLayerWeight(1, 2 + characterMove.MoveState);
            }

            gameCanvas.UserControlls.SetActivePanels(false);
            
            // These two coroutines run alongside the main one, which only waits for
            // PutHandOnChest.
            StartCoroutine(CorrectPlayerPos());
            StartCoroutine(LookAtChest());

            Animator.SetLayerWeight(1, 1);
            yield return  PutHandOnChest();

            // From here on, only the use button is active. The subscribed handler opens the chest
            // on the first press.
            _fakeChestWithLoot.IsPickupAble = true;
            UserControl.onUse += UserControl_onUse;
            gameCanvas.UserControlls.TouchPad.SetActive(false);
            gameCanvas.UserControlls.Joystick.gameObject.SetActive(false);
            gameCanvas.UserControlls.UseButton.SetActive(true);
            
            GoogleAnalyticsService.SendEvent("Game", "Tutorial", 3);

            yield return OpenTutorial();
            yield return RemoveHandOnChest();
            
            Animator.SetLayerWeight(1, 0);
            Animator.SetInteger("WeaponArmed", 0);
            // Lerps toward 1.2 instead of 1, so the value actually reaches 1 in finite time rather
            // than creeping toward it.
            while (characterMove.MoveState < 1)
            {
                characterMove.MoveState = Mathf.Lerp(characterMove.MoveState, 1.2f, Time.deltaTime);
                yield return null;
            }
            
            // Order matters: the canvas and helper phase 4 come first, then the character
            // settings, and Complete destroys the character last.
            SetDefaultCanvas();
            
            RevertCharacter();
            Complete();
        }

        private IEnumerator LookAtChest()
        {
            Debug.Log("LookAtChest");
            // Turns the view a step each frame until the value returned by LookAt drops to 1 or
            // below.
            while (characterMove._targetManager.LookAt(_lookTarget.position, Time.deltaTime * 3) > 1)
            {
                yield return null;
            }
        }

        private IEnumerator LookTutorial()
        {
            Debug.Log("LookTutorial");
            HelperController.Instance.EventListener.ReportEvent(HelperEventType.TutorialPhase2);
            float total = 0;
            // Accumulates swipe amount as |axis| × deltaTime per axis. For example, holding both
            // axes at 1.0 adds 2 per second, so about 5 seconds of swiping passes the 10
            // threshold.
            while (total < 10)
            {
                total += Mathf.Abs(CnInputManager.GetAxis("Screen Touch X")) * Time.deltaTime;
                total += Mathf.Abs(CnInputManager.GetAxis("Screen Touch Y")) * Time.deltaTime;
                yield return null;
            }
        }

        private IEnumerator MovementTutorial() {
            Debug.Log("Movement Update");
            HelperController.Instance.EventListener.ReportEvent(HelperEventType.TutorialPhase1);
            while (!IsMovementTutorComplete())
            {
                // Scaling by (1,0,1) drops the vertical part, so the character faces the chest
                // spot while staying upright.
                characterMove.transform.forward = Vector3.Scale(_chestPlayerPos.transform.position - characterMove.transform.position, Vector3.one - Vector3.up);
                Debug.DrawRay(characterMove.transform.position, _chestPlayerPos.transform.position - characterMove.transform.position, Color.red);
                yield return null;
            }
        }

        private IEnumerator CorrectPlayerPos() {
            // Closes 3 × deltaTime of the remaining gap per frame and stops within 0.1 units.
            while ((characterMove.transform.position - _chestPlayerPos.position).magnitude > 0.1f)
            {
                characterMove.transform.position = Vector3.Lerp(characterMove.transform.position, _chestPlayerPos.position, Time.deltaTime * 3);
                yield return null;
            }
        }

        bool IsMovementTutorComplete()
        {
            // A squared distance under 0.1 means the character is within about 0.316 units of the
            // chest spot.
            return Vector3.SqrMagnitude(_chestPlayerPos.transform.position - characterMove.transform.position) < 0.1f;
        }

        bool IsLookTutorComplete()
        {
            return !_waitForTutorComplete;
        }

        void SetFakeCanvasState(bool isActive)
        {
            _fakeCanvas.SetActive(isActive);
        }

        private IEnumerator PlayerComesFromWater()
        {
            // Walk forward for 5 s, trigger Up, wait 3 s, switch to the FPS camera and trigger Up
            // again. It then eases to a stop over 2 s and sets camera speed 10.
            _cutscenePlayer.Move(1);
            yield return new WaitForSeconds(5);
            _cutscenePlayer.SetTrigger(Player_Scr.AnimatorStateType.Up);
            yield return new WaitForSeconds(3);
            _cutscenePlayer.SetCameraPoint(Player_Scr.CameraPointType.FPS);
            _cutscenePlayer.SetTrigger(Player_Scr.AnimatorStateType.Up);
            yield return SlowDownMovement(2f, 0);
            _cutscenePlayer.SetCameraSpeed(10);
        }

        private IEnumerator PutHandOnChest()
        {
            while (characterMove.aimIk.Weight < 1)
            {
                // The target of 1.2 lets the weight pass 1 so the loop ends; it is then clamped
                // back to exactly 1.
                characterMove.aimIk.Weight = Mathf.Lerp(characterMove.aimIk.Weight, 1.2f, Time.deltaTime);
                yield return null;
            }
            characterMove.aimIk.Weight = 1f;
        }

        private IEnumerator RemoveHandOnChest()
        {
            Debug.Log("RemoveHandOnChest");
            while (characterMove.aimIk.Weight> 0)
            {
                // Mirrors PutHandOnChest: aiming at -0.2 lets the weight cross 0, and layer 1
                // follows the weight down.
                characterMove.aimIk.Weight = Mathf.Lerp(characterMove.aimIk.Weight, -0.2f, Time.deltaTime);
                Animator.SetLayerWeight(1, characterMove.aimIk.Weight);
                yield return null;
            }
            characterMove.aimIk.Weight = 0;
        }

        IEnumerator OpenTutorial()
        {
            HelperController.Instance.EventListener.ReportEvent(HelperEventType.TutorialPhase3);
            // Polls the static flag that the helper's phase 3 action sets each frame.
            yield return new WaitUntil(() => ActionTutorialPhase3._isUseClicked);
        }

        void UserControl_onUse()
        {
            // Unsubscribes first, so later use presses do not open the chest again.
            UserControl.onUse -= UserControl_onUse;
            var interactableObj = _fakeChestWithLoot.GetComponent<IInteractable>();
            if (interactableObj != null) {
                interactableObj.Use();
            }
            // Switching to the game canvas controller here ends the None state set at the start.
            GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.GameCanvasUIController);
        }

        private IEnumerator SlowDownMovement(float time, float targetValue)
        {
            _moveTimer = Time.time;
            while (Time.time - _moveTimer < time)
            {
                // For `time` seconds, each frame moves the player's Vert value a deltaTime
                // fraction toward the target.
                var value = Mathf.Lerp(_cutscenePlayer.anim.GetFloat("Vert"), targetValue, Time.deltaTime);
                _cutscenePlayer.Move(value);
                yield return null;
            }
        }

        /// <summary>
        /// The pose and look rotation are read before the character is destroyed. Both Instances are
        /// cleared so the spawn registers the new CharacterMove and PlayerStats, and the look
        /// rotation is then copied onto it.
        /// </summary>
        protected override void Complete() {
            // Marked done first, before the character is destroyed.
            IsDone = true;
            var tagetRotation = characterMove._targetManager._targetRotarion;
            var cutscenePosition = characterMove.transform.position;
            var cutsceneRotation = characterMove.transform.rotation;
            Destroy(character);
            CharacterMove.Instance = null;
            PlayerStats.Instance = null;
            var newPlayerTransform = PlayerSpawn.Instance.Spawn(cutscenePosition, cutsceneRotation);
            CharacterMove.Instance._targetManager._targetRotarion = tagetRotation;
            SetFakeCanvasState(false);
            GoogleAnalyticsService.SendEvent("Game", "Tutorial", "4");
            base.Complete();
        }

        IEnumerator LoadHelper() {
            var helperScene = SceneManager.GetSceneByName("HelperInterface");
            if (!helperScene.isLoaded)
            {
                SceneManager.LoadSceneAsync("HelperInterface", LoadSceneMode.Additive);
            }
            while (!(helperScene.isLoaded)) {
                Debug.Log("!helperScene.isLoaded");
                yield return null;
                // The scene is fetched again each frame, because the value read before loading
                // does not report the newly loaded scene.
                helperScene = SceneManager.GetSceneByName("HelperInterface");
            }
            Debug.Log("CleanTutorial");
            // Runs only after the scene reports loaded.
            HelperController.Instance.CleanTutorial();
        }
    }
}
