/*
 * On-screen player controls: joystick, touch pad, attack, use and build panels, plus auto-attack
 * and run toggles. While enabled it mirrors the build controller's placement state, the
 * auto-attack flag and the equipped weapon's durability through static events. Button presses are
 * forwarded to BuildController, UserControl, PlayerAttack and InteractionTrigger.
 */
using Game.DataBase;
using GALMEZA.Game.Interact;
using GALMEZA.Patterns;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Game.UI
{
    public class PlayerControllsUIController : UIController
    {
        public GameObject AttackPanel;
        public Image Durability;
        public GameObject UseButton;
        public GameObject BuildPanel;
        public GameObject TouchPad;
        public Toggle AutoAttackToggle;
        public CnControls.SimpleJoystick Joystick;
        public static event Action OnUse;
        public override GameUIManager.ControllerNames Name => GameUIManager.ControllerNames.PlayerControllsUIController;

        public void SetActivePanels(bool state)
        {
            AttackPanel.SetActive(state);
            UseButton.SetActive(state);
            BuildPanel.SetActive(state);
            TouchPad.SetActive(state);
            Joystick.gameObject.SetActive(state);
        }
        private void OnEnable()
        {
            // Syncs with the current placement and auto-attack state before subscribing, because
            // changes made while the panel was disabled were not heard. The instance check covers
            // scenes without a BuildController.
            if(Singleton<BuildController>.Instance)
            OnBuild(Singleton<BuildController>.Instance.ActiveBuildObject);
            AutoAttackToggle.isOn = PlayerAttack.AutoAttack;

            PlayerAttack.OnAutoAttackChange += UpdateAutoAttack;
            BuildController.OnPlacingObjectChange += OnBuild;
            EquipSystem.OnEquipedRecord += UpdateDuranility;
            EquipSystem.OnWeaponDurabilityChanged += UpdateDuranility;
        }


        private void OnDisable()
        {
            PlayerAttack.OnAutoAttackChange -= UpdateAutoAttack;
            BuildController.OnPlacingObjectChange -= OnBuild;
            EquipSystem.OnEquipedRecord -= UpdateDuranility;
            EquipSystem.OnWeaponDurabilityChanged -= UpdateDuranility;
        }

        public void UpdateDuranility(IEquipable weapon, InventoryRecord record)
        {


            // Equipables that are not a Weapon leave the bar untouched.
            if (!(weapon is Weapon))
                return;

            if(record == null)
            {
                Durability.fillAmount = 0;
                Debug.LogWarning("[Record Not Found]");
                return;
            }
            
            // The fill is remaining over maximum durability, computed in floating point: 30 of 120
            // gives 0.25.
            Durability.fillAmount = record.Durability / (float)weapon.Durability;
            Debug.LogWarning("[WeaponFill] -> " + record.Durability + "  " + Durability.fillAmount);

        }

        public void OnBuild(BuildObject buildObject)
        {
            // Exactly one of the two panels is shown: the build panel while an object is being
            // placed, the attack panel otherwise.
            AttackPanel.SetActive(buildObject == null);
            BuildPanel.SetActive(buildObject != null);
        }

        public void Cansel()
        {
            GALMEZA.Patterns.Singleton<BuildController>.Instance.TurnOff();
        }
        public void Accept()
        {
            GALMEZA.Patterns.Singleton<BuildController>.Instance.AcceptPlaceItem();
        }
        public void Rotate()
        {
            GALMEZA.Patterns.Singleton<BuildController>.Instance.Rotate();
        }

        public void SetRun(Toggle toggle)
        {
            AutoSingletonMonoBehaviour<UserControl>.Instance.OnSetRun(toggle.isOn);
        }

        public void SetAutoAttack(Toggle toggle)
        {
            PlayerAttack.AutoAttack = toggle.isOn;
        }

        public void UpdateAutoAttack(bool state)
        {
            AutoAttackToggle.isOn = state;
        }
        public void Use()
        {
            // Listeners to OnUse are notified only after the interaction has been triggered.
            InteractionTrigger.Instance.Use();
            OnUse?.Invoke();
            
        }

        public override void Initialize()
        {
            base.Initialize();
        }
    }

}
