/*
 * Drains stamina each frame while the player runs or swims, refills it after a short pause, and
 * reports the percentage through a static event. PlayerStats.Update calls UpdateStamina every
 * frame.
 */
using System;
using GALMEZA.Reusable;
using UnityEngine;

//move state 1 =  running 
//0.8-1 = moving
//0.5 = patrol
[Serializable]
public class PlayerStaminaManager : MonoBehaviour
{


    [SerializeField]
    private RangedFloatValue _stamina = new RangedFloatValue(0f,100f,100f);

    public float drowFactor = 1;

    public float refillFactor = 3;

    /// <summary>
    /// Starts far in the past so refilling can begin at once.
    /// </summary>
    private float _timer = float.MinValue;

    [SerializeField]
    private float _refillTime = 1;

    /// <summary>
    /// Parameter set value of stamina in percents 0-1. 
    /// </summary>
    public static event Action<float> OnStaminaPercentsChange;

    public bool DrowStamina()
    {
        // Running counts only when the combined input is above 0.8; for example, 0.5 horizontal
        // and 0.4 vertical give 0.9. Swimming drains at any input.
        if (SingletonMonoBehaviour<CharacterMove>.Instance.MoveState == 1 && Mathf.Abs(SingletonMonoBehaviour<CharacterMove>.Instance.HorizontalInput) + Mathf.Abs(SingletonMonoBehaviour<CharacterMove>.Instance.VerticalInput) > 0.8)
        {
            return true;
        }

        if (SingletonMonoBehaviour<CharacterMove>.Instance._swiming.Enabled)
        {
            return true;
        }

           

        return false;
    }

    public void OnEnable()
    {
    }

    void OnDisable()
    {
    }


    public void UpdateStamina()
    {
        if (DrowStamina())
        {
            // Stamping the drain time makes the refill wait _refillTime seconds after the last
            // draining frame.
            _timer = Time.time;

            // Scaled by frame time, so drowFactor and refillFactor are units per second.
            _stamina.CurrentValue -= Time.deltaTime * drowFactor;

            if (OnStaminaPercentsChange != null)
            {
                OnStaminaPercentsChange(_stamina.Percents);
            }

            return;
        }

        if (_timer + _refillTime < Time.time)
        {
            _stamina.CurrentValue += Time.deltaTime * refillFactor;

            if (OnStaminaPercentsChange != null)
            {
                OnStaminaPercentsChange(_stamina.Percents);
            }
        }
    }
}
