/*
 * Finds a component of type T for a collider, on the collider itself or on its parents, and
 * remembers the outcome by collider instance id. Hits are cached and misses go to an ignore list,
 * so each collider is searched at most once per instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HelperSystem.Data
{
    public class HelperDetectionData<T> where T : UnityEngine.Component
    {
        List<int> _ignored;

        Dictionary<int, T> _cachedResources;

        /// <summary>
        /// Scratch field shared across calls, used as the TryGetValue output.
        /// </summary>
        T _tempRes;

        public HelperDetectionData()
        {
            _ignored = new List<int>();
            _cachedResources = new Dictionary<int, T>();
        }

        public T GetResource(Collider col)
        {
            if (_ignored.Contains(col.GetInstanceID())) return null;

            if (!_cachedResources.TryGetValue(col.GetInstanceID(), out _tempRes))
            {
                _tempRes = col.GetComponent<T>() ?? col.GetComponentInParent<T>();
                if (_tempRes == null)
                {
                    _ignored.Add(col.GetInstanceID());
                    return null;
                }

                _cachedResources.Add(col.GetInstanceID(), _tempRes);
            }

            return _tempRes;
        }

    }
}
