/*
 * Shows four player stat bars in one component: health, energy, thirst and hunger, each an Image
 * fill with an optional GraphicTint. While enabled it subscribes one update method per PlayerStats
 * event and asks PlayerStats to refresh its UI on player start. Every update method keeps the same
 * rule as PlayerBaseIndicator.UpdateBar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Game.UI.Player
{
    public class PlayerStatsUIController : MonoBehaviour
    {

        [SerializeField] private Image _foodImage;
        [SerializeField] private GraphicTint _foodTint;
        [SerializeField] private Image _healthImage;
        [SerializeField] private GraphicTint _healthTint;
        [SerializeField] private Image _energyImage;
        [SerializeField] private GraphicTint _energyTint;
        [SerializeField] private Image _waterImage;
        [SerializeField] private GraphicTint _waterTint;

        public void OnPlayerStart()
        {
            PlayerStats.Instance.UpdateUI();
        }
        /// <summary>
        /// The subscriptions last only while enabled; OnDisable removes the same five handlers.
        /// </summary>
        void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStart;
            PlayerStats.OnHealthChange += UpdateHealth;
            PlayerStats.OnHungerChange += UpdateHunger;
            PlayerStats.OnEnergyChange += UpdateEnergy;
            PlayerStats.OnThirstChange += UpdateThirst;
        }

        void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            PlayerStats.OnHealthChange -= UpdateHealth;
            PlayerStats.OnHungerChange -= UpdateHunger;
            PlayerStats.OnEnergyChange -= UpdateEnergy;
            PlayerStats.OnThirstChange -= UpdateThirst;
        }
        /// <summary>
        /// Tints only when isLow is set and the new value is below the current fill, for example
        /// 0.20 after 0.25. The fill is always set afterwards.
        /// </summary>
        public void UpdateHealth(float precents, bool isLow)
        {
            if (isLow)
            {
                if (precents < _healthImage.fillAmount)
                {
                    if (_healthTint)
                        _healthTint.Call();
                }
            }
            _healthImage.fillAmount = precents;
        }

        public void UpdateEnergy(float precents, bool isLow)
        {
            if (isLow)
            {
                if (precents < _energyImage.fillAmount)
                {
                    if (_energyTint)
                        _energyTint.Call();
                }
            }
            _energyImage.fillAmount = precents;
        }   

        /// <summary>
        /// Thirst changes drive the water image and its tint.
        /// </summary>
        public void UpdateThirst(float precents, bool isLow)
        {
            if (isLow)
            {
                if (precents <_waterImage.fillAmount)
                {
                    if (_waterTint)
                        _waterTint.Call();
                }
            }
            _waterImage.fillAmount = precents;
        }

        /// <summary>
        /// Hunger changes drive the food image and its tint.
        /// </summary>
        public void UpdateHunger(float precents, bool isLow)
        {
            if (isLow)
            {
                if (precents < _foodImage.fillAmount)
                {
                    if (_foodTint)
                        _foodTint.Call();
                }
            }
            _foodImage.fillAmount = precents;
        }

        public void CallInfo()
        {
        } 
    }
}
