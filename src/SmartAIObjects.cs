/*
 * Holds an array of creep prefabs on one shared instance reached through the Singleton base.
 */
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using GALMEZA.Reusable.Scriptable;
using SQLite4Unity3d;
using UnityEngine;


public class SmartAIObjects : GALMEZA.Patterns.Singleton<SmartAIObjects>
{
    public GameObject[] possibleCreeps;
}
