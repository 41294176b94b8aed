/*
 * Holds three integer grid coordinates; the constructor takes them in z, x, y order.
 */
using UnityEngine;
using System;


[Serializable]
public struct IntVector3
{
    public IntVector3(int z, int x, int y)
    {
        this.z = z;
        this.x = x;
        this.y = y;
    }

    public int z;
    public int x;
    public int y;
}
