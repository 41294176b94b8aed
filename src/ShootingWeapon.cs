using System.Collections;
using UnityEngine;

/// <summary>
/// The muzzle flash of a firearm: Flicker shows it for _flashTime seconds.
/// </summary>
public class ShootingWeapon : MonoBehaviour
{
    [SerializeField] GameObject _flash;
    [SerializeField] float _flashTime = 0.05f;

    public IEnumerator Flicker()
    {
        _flash.SetActive(true);
        yield return new WaitForSeconds(_flashTime);
        _flash.SetActive(false);
    }
}
