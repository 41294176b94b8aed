/*
 * Hunger bar: while enabled, PlayerStats hunger changes feed the inherited UpdateBar, and player
 * start triggers a UI refresh.
 */
using UnityEngine;

namespace GALMEZA.Game.UI.Player
{
    public class PlayerHungerIndicator : PlayerBaseIndicator
    {
        void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStart;
            PlayerStats.OnHungerChange += UpdateBar;
        }

        void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            PlayerStats.OnHungerChange -= UpdateBar;
        }
    }
}
