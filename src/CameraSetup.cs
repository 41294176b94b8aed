/*
 * Singleton holding three assignable camera references for other code to read.
 */
using GALMEZA.Patterns;
using UnityEngine;

public class CameraSetup : Singleton<CameraSetup> 
{
    public Camera TPCamera;
    public Camera FPCamera;
    public Camera NPCamera;
    void Start()
    {
    }
}
