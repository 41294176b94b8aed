/*
 * Health bar: while enabled, PlayerStats health changes feed the inherited UpdateBar, and player
 * start triggers a UI refresh.
 */
using UnityEngine;

namespace GALMEZA.Game.UI.Player
{
    public class PlayerHealthIndicator : PlayerBaseIndicator
    {
        private void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStart;
            PlayerStats.OnHealthChange += UpdateBar;
        }

        private void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            PlayerStats.OnHealthChange -= UpdateBar;
        }
    }
}
