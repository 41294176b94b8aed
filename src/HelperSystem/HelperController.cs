using System.Collections.Generic;
using GameUI.Helper;
using HelperSystem.Actions;
using HelperSystem.Conditions;
using HelperSystem.Containers;
using HelperSystem.Data;
using UnityEngine;

namespace HelperSystem
{
    /// <summary>
    /// Lives in the HelperInterface scene. Each frame, while no message is up, it asks its conditions in order and
    /// runs the action of the first message type whose condition holds; one message at a time. An action reports
    /// completion through the callback it was given: the type is then stored as complete (PlayerPrefs, so a
    /// completed message does not show again), and the messages linked to it are shown after it.
    /// </summary>
    public class HelperController : AutoSingletonMonoBehaviour<HelperController>
    {
        const string GAME_SCENE_NAME = "GameScene";
        const string COMPLETE_KEY = "HELPER_COMPLETE_";

        static readonly HelperMessageType[] TutorialMessages =
            { HelperMessageType.TutorialPhase1, HelperMessageType.TutorialPhase2, HelperMessageType.TutorialPhase3 };

        static readonly HelperEventType[] TutorialEvents =
            { HelperEventType.TutorialPhase1, HelperEventType.TutorialPhase2, HelperEventType.TutorialPhase3, HelperEventType.TutorialPhase4 };

        public HelperUIController UIController;

        public readonly HelperEventListener EventListener = new HelperEventListener();

        [SerializeField] List<HelperMessageData> _configuration = new List<HelperMessageData>();

        readonly List<AbstractHelperCondition> _conditions = new List<AbstractHelperCondition>();
        readonly List<AbstractHelperAction> _actions = new List<AbstractHelperAction>();
        readonly Queue<HelperMessageType> _linkedMessages = new Queue<HelperMessageType>();
        AbstractHelperAction _runningAction;

        void Awake()
        {
            if (!UIController) UIController = GetComponentInChildren<HelperUIController>(true);

            _conditions.Add(new ConditionTutorialPhase1());
            _conditions.Add(new ConditionTutorialPhase2());
            _conditions.Add(new ConditionTutorialPhase3());
            _conditions.Add(new ConditionPlayerHasItemToEquip(GAME_SCENE_NAME));
            _conditions.Add(new ConditionPlayerUnderwater(GAME_SCENE_NAME));
            // The workbench messages get no condition: nothing in the game reports a workbench placement event.

            _actions.Add(new ActionTutorialPhase1(OnActionComplete));
            _actions.Add(new ActionTutorialPhase2(OnActionComplete));
            _actions.Add(new ActionTutorialPhase3(OnActionComplete));
            _actions.Add(new ActionPlayerHasItemToEquip(OnActionComplete, HelperMessageType.HasItemToEquip));
            _actions.Add(new ActionBasic(OnActionComplete, HelperMessageType.PlayerUnderwater));
            _actions.Add(new ActionBasic(OnActionComplete, HelperMessageType.WorkbenchEatPlaced));
            _actions.Add(new ActionBasic(OnActionComplete, HelperMessageType.WorkbenchSmithyPlaced));
            _actions.Add(new ActionBasic(OnActionComplete, HelperMessageType.WorkbenchWoodPlaced));
            _actions.Add(new ActionBasic(OnActionComplete, HelperMessageType.InventoryOpenEat));
            _actions.Add(new ActionBasic(OnActionComplete, HelperMessageType.InventoryOpenWeapons));
            _actions.Add(new ActionBasic(OnActionComplete, HelperMessageType.InventoryOpenConstructions));
        }

        void Update()
        {
            if (_runningAction != null || UIController.IsShown) return;

            if (_linkedMessages.Count > 0)
            {
                RunAction(_linkedMessages.Dequeue());
                return;
            }

            var condition = _conditions.Find(x => x.IsAvailable());
            if (condition != null) RunAction(condition.GetHelperMessageID());
        }

        void RunAction(HelperMessageType messageType)
        {
            var action = _actions.Find(x => x.GetHelperMessageID() == messageType);
            if (action == null || IsComplete(messageType)) return;
            _runningAction = action;
            action.Execute();
        }

        void OnActionComplete(HelperMessageType messageType)
        {
            _runningAction = null;
            PlayerPrefs.SetInt(COMPLETE_KEY + messageType, 1);
            var linked = HelperLinkedMessages.GetLinkedMessages(messageType);
            if (linked != null) linked.ForEach(_linkedMessages.Enqueue);
        }

        public HelperMessageData GetConfiguration(HelperMessageType messageType)
        {
            return _configuration.Find(x => x.GetHelperMessageID() == messageType);
        }

        public bool IsComplete(HelperMessageType messageType)
        {
            return PlayerPrefs.HasKey(COMPLETE_KEY + messageType);
        }

        public bool IsTutorialComplete()
        {
            return System.Array.TrueForAll(TutorialMessages, IsComplete);
        }

        /// <summary>
        /// Makes the tutorial run again: its steps are no longer complete and its events not received.
        /// </summary>
        public void CleanTutorial()
        {
            foreach (var message in TutorialMessages) PlayerPrefs.DeleteKey(COMPLETE_KEY + message);
            foreach (var eventType in TutorialEvents) EventListener.Forget(eventType);
        }
    }
}
