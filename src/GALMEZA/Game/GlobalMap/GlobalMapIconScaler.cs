/*
 * Resizes a map icon with the map's zoom: each change of GlobalMapController.Hieght copies its
 * fraction into this Scale range and applies the result as a uniform local scale.
 */
using GALMEZA.Reusable;
using UnityEngine;

namespace GALMEZA.Game.GlobalMap
{
    public class GlobalMapIconScaler : MonoBehaviour
    {
        public bool FollowPlayer;

        public RangedFloatValue Scale = new RangedFloatValue(10, 100, 100);
        public void OnEnable()
        {
            GlobalMapController.Instance.Hieght.OnValueChange += OnChange;
        }

        public void OnDisable()
        {
            // The controller may already be gone when this is disabled during teardown, so it is
            // checked first.
            if (GlobalMapController.Instance)
                GlobalMapController.Instance.Hieght.OnValueChange -= OnChange;
        }

        public void OnChange(float value)
        {
            Scale.Percents = GlobalMapController.Instance.Hieght.Percents;
            transform.localScale = Vector3.one * Scale.CurrentValue;
        }
    }
}
