/*
 * Keeps a list of sound zones and answers which of them holds a point, preferring the smallest
 * when several overlap. Pair and Pair_AmbientState_SoundZones are serializable key-value holders.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using UnityEngine;

[System.Serializable]
public class Pair<K,V>
{
    public K key;
    public V value;
}

[System.Serializable]
public class Pair_AmbientState_SoundZones
{
    public AmbientSoundState state;
    public SoundZone[] zones;
}


public class SoundZoneManager : SingletonMonoBehaviour<SoundZoneManager>
{
    public List<SoundZone> SoundZones = new List<SoundZone>();

    public void AddZone(SoundZone zone)
    {
        if(SoundZones.Contains(zone) == false)
        {
            SoundZones.Add(zone);
        }
    }

    public SoundZone[] CheckZones(Vector3 position)
    {
        return SoundZones.Where(x => x.Check(position)).ToArray();
    }

    public SoundZone GetZone(Vector3 position)
    {
        return GetSmalest(SoundZones.Where(x => x.Check(position)));
    }

    /// <summary>
    /// Size is the squared length of the lossy scale, so scale (2,2,2) gives 12 and beats (10,1,10)
    /// at 201; on a tie the zone found first is kept, and an empty set gives null.
    /// </summary>
    public SoundZone GetSmalest(IEnumerable<SoundZone> zones)
    {
        float min = float.MaxValue;
        SoundZone result = null;

        foreach (var item in zones)
        {
            var tempSize = item.transform.lossyScale.sqrMagnitude;

            if (tempSize < min)
            {
                result = item; min = tempSize;
            }
        }

        return result;
    }
}
