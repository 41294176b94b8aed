using System;
using GALMEZA.Reusable;
using UnityEngine;

/// <summary>
/// Anything in the world with health that can be hit: the player, animals, buildings. Damage lowers Health;
/// at the minimum the object is destroyed.
/// </summary>
public class EnvironmentObject : MonoBehaviour
{
    [SerializeField] private RangedFloatValue _health = new RangedFloatValue(0, 100, 100);
    [SerializeField] private string _sourceName;
    [SerializeField] private string _displayName;
    [SerializeField] private Effector _effector;

    /// <summary>
    /// Damage taken since the last reset.
    /// </summary>
    protected float _summaryDamage;

    /// <summary>
    /// Raised by Destroy, before the object goes.
    /// </summary>
    public event Action OnDestroyHandlerLocal;

    public RangedFloatValue Health
    {
        get { return _health; }
        set { _health = value; }
    }

    /// <summary>
    /// Balance name of the object; the object's name without an instance suffix (DataBaseManager.ClearName) when
    /// not set.
    /// </summary>
    public string SourceName => string.IsNullOrEmpty(_sourceName) ? DataBaseManager.ClearName(name) : _sourceName;

    public string DisplayName
    {
        get { return string.IsNullOrEmpty(_displayName) ? SourceName : _displayName; }
        set { _displayName = value; }
    }

    /// <summary>
    /// The hit effects of this object; added when it has none.
    /// </summary>
    public Effector Effector
    {
        get
        {
            if (_effector == null) _effector = GetComponent<Effector>();
            if (_effector == null) _effector = gameObject.AddComponent<Effector>();
            return _effector;
        }
    }

    public virtual bool IsHitable => Health.CurrentValue > Health.MinValue;

    public virtual void Start()
    {
        Init();
    }

    public void Init()
    {
        _summaryDamage = 0;
    }

    /// <summary>
    /// Lowers Health by damage when the object can be hit, shows the damage stage on a MeshChange, and calls
    /// Destroy when Health reaches its minimum.
    /// </summary>
    public virtual void GetDamage(float damage, float defensePenetration, Transform sender = null,
        Vector3 hitPoint = default(Vector3), Collider hitCollider = null)
    {
        if (!IsHitable) return;
        _summaryDamage += damage;
        Health.CurrentValue -= damage;
        var meshChange = GetComponent<MeshChange>();
        if (meshChange) meshChange.UpdateMesh(Health.Percents);
        if (Health.CurrentValue <= Health.MinValue) Destroy();
    }

    /// <summary>
    /// Tells the listeners and removes the object; true when it is destroyed.
    /// </summary>
    public virtual bool Destroy()
    {
        if (OnDestroyHandlerLocal != null) OnDestroyHandlerLocal();
        Destroy(gameObject);
        return true;
    }
}
