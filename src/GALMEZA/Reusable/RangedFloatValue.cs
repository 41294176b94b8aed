using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GALMEZA.Reusable
{
    /// <summary>
    /// A float kept between MinValue and MaxValue. OnValueChange gets the new value after every change;
    /// OnBecomeMin fires when the value comes down to the minimum.
    /// </summary>
    [Serializable]
    public class RangedFloatValue
    {
        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue;
        [SerializeField] private float _currentValue;

        public event Action<float> OnValueChange;
        public event Action OnBecomeMin;

        public RangedFloatValue() { }

        public RangedFloatValue(float min, float max, float current)
        {
            _minValue = min;
            _maxValue = max;
            _currentValue = Mathf.Clamp(current, min, max);
        }

        public float MinValue => _minValue;
        public float MaxValue => _maxValue;

        public float CurrentValue
        {
            get { return _currentValue; }
            set
            {
                var wasAboveMin = _currentValue > _minValue;
                _currentValue = Mathf.Clamp(value, _minValue, _maxValue);
                if (OnValueChange != null) OnValueChange(_currentValue);
                if (wasAboveMin && _currentValue <= _minValue && OnBecomeMin != null) OnBecomeMin();
            }
        }

        /// <summary>
        /// Where the value lies in the range, 0 at MinValue and 1 at MaxValue.
        /// </summary>
        public float Percents
        {
            get { return _maxValue > _minValue ? (_currentValue - _minValue) / (_maxValue - _minValue) : 0f; }
            set { CurrentValue = _minValue + value * (_maxValue - _minValue); }
        }

        public void SetCurrentToMax() => CurrentValue = _maxValue;

        public float GetRandomValue() => Random.Range(_minValue, _maxValue);
    }
}
