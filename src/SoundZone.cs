/*
 * A box-shaped sound area that registers itself with SoundZoneManager and tells whether a point
 * lies inside it.
 */
using GALMEZA.Patterns;
using UnityEngine;

public class SoundZone : MonoBehaviour
{
    public AmbientSoundState state;

    public Vector3 Pivot;
    public Bounds Bounds;

    [ContextMenu("InitializeBounds")]
    public void InitializeBounds()
    {
        // The box takes its size from the lossy scale and is offset by Pivot in scale units; scale
        // (10,4,10) with pivot (0,0.5,0) centres it 2 above the transform, so its bottom sits at
        // the transform's position.
        Bounds.center = transform.position + Vector3.Scale(Pivot, transform.lossyScale);
        Bounds.size = transform.lossyScale;

        
    }

    public bool Check(Vector3 position)
    {
        return Bounds.Contains(position);
    }

    public void OnEnable()
    {
        SingletonMonoBehaviour<SoundZoneManager>.Instance.AddZone(this);
    }

    public void OnValidate()
    {
        InitializeBounds();
    }
}
