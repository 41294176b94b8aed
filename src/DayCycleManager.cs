using GALMEZA.Reusable;
using UnityEngine;

/// <summary>
/// The time of day: DayCycle counts the seconds of a day (24 minutes by default) and starts over,
/// and the sun turns with it (Percents 0.25 is sunrise, 0.75 sunset).
/// </summary>
public class DayCycleManager : SingletonMonoBehaviour<DayCycleManager>
{
    [SerializeField] private Light _sun;

    public RangedFloatValue DayCycle = new RangedFloatValue(0, 1440f, 360f);

    private void Update()
    {
        var time = DayCycle.CurrentValue + Time.deltaTime;
        DayCycle.CurrentValue = time >= DayCycle.MaxValue ? DayCycle.MinValue : time;
        if (_sun) _sun.transform.rotation = Quaternion.Euler(DayCycle.Percents * 360f - 90f, 170f, 0f);
    }
}
