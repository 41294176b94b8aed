/*
 * Balance row for one kind of animal, read from the AnimalBalance table and matched to an animal
 * by Name against its SourceName; the serialized fields behind the properties also let it show in
 * the inspector. AnimalDrops and Drops hold a named, numbered list of item and value pairs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[SQLite4Unity3d.Table("AnimalBalance")]
public class SmartAIData
{
    public string Name { get; set; }
    public int MaxHealth{ get; set; }
    public int HealthRegeneration{ get; set; }
    [SerializeField]
    public float _runSpeed;
    [SerializeField]
    public float _walkSpeed;
    public float SpeedAcceleration{ get; set; }
    [SerializeField]
    private float _attackRate;
    [SerializeField]
    private int _damageScores;
    [SerializeField]
    private float _attackDistance;
    /// <summary>
    /// Used as the overlap radius of each enemy scan and drawn as a gizmo.
    /// </summary>
    [SerializeField]
    private float _reactionRadius; //радиус реакции
    [SerializeField]
    private float _patrolRadius; //радиус патрулирования
    [SerializeField]
    private float _respawnTime;
    /// <summary>
    /// SmartAI's scan skips searching while its leader is farther than this from the group's
    /// position.
    /// </summary>
    public float GroupPatrolRadius{ get; set; } //радиус где верятно можно найти группу
    public float AttackRadius{ get; set; } //как далеко группа готова отбежать от лидера

    public float RunSpeed
    {
        get { return _runSpeed; }
        set { _runSpeed = value; }
    }

    public float WalkSpeed
    {
        get { return _walkSpeed; }
        set { _walkSpeed = value; }
    }

    public float AttackRate
    {
        get { return _attackRate; }
        set { _attackRate = value; }
    }

    public int DamageScores
    {
        get { return _damageScores; }
        set { _damageScores = value; }
    }

    public float AttackDistance
    {
        get { return _attackDistance; }
        set { _attackDistance = value; }
    }

    public float ReactionRadius
    {
        get { return _reactionRadius; }
        set { _reactionRadius = value; }
    }

    public float PatrolRadius
    {
        get { return _patrolRadius; }
        set { _patrolRadius = value; }
    }

    public float SpawnTime
    {
        get { return _respawnTime; }
        set { _respawnTime = value; }
    }
}

public class AnimalDrops
{
    public string name { get; set; }
    public int id { get; set; }
    public List<Drops> files = new List<Drops>();
}

public class Drops
{
    public string Item { get; set; }
    public float Value { get; set; }
}
