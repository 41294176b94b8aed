/*
 * Thirst bar: while enabled, PlayerStats thirst changes feed the inherited UpdateBar, and player
 * start triggers a UI refresh.
 */
using UnityEngine;

namespace GALMEZA.Game.UI.Player
{
    public class PlayerThristIndicator : PlayerBaseIndicator
    {
        void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStart;
            PlayerStats.OnThirstChange += UpdateBar;
        }

        void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            PlayerStats.OnThirstChange -= UpdateBar;
        }
    }
}
