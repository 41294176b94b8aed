/*
 * Energy bar: while enabled, PlayerStats energy changes feed the inherited UpdateBar, and player
 * start triggers a UI refresh.
 */
using UnityEngine;

namespace GALMEZA.Game.UI.Player
{
    public class PlayerEnergyIndicator : PlayerBaseIndicator
    {
        private void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStart;
            PlayerStats.OnEnergyChange += UpdateBar;
        }

        private void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            PlayerStats.OnEnergyChange -= UpdateBar;
        }
    }
}
