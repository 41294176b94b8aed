/*
 * A placeable build piece that records which Matrix it belongs to through MatrixId. Its colliders
 * and chosen behaviours stay disabled until Place turns them on and, unless told not to, registers
 * it with SaveController. It can hide neighbouring "combine" child objects matched by offset.
 * While it is enabled, a destroy event from an EnvironmentObject on the same object makes
 * MatrixManager delete it along with its dependencies.
 */
using System.Collections.Generic;
using GALMEZA;
using GALMEZA.Game.SaveLoadModule;
using UnityEngine;


[System.Serializable]
public class BuildObject : MonoBehaviour, IMatrixPart
{
    public BuildData Parent;

    [SerializeField] public BuildType BuildType;

    [Tooltip("Leave it ZERO!")]
    [SerializeField] private int _matrixId = 0;

    public int MatrixId
    {
        get => _matrixId;
        set => _matrixId = value;
    }

    public string[] Tags;

    //not absolute values, relative to element position
    public Extensions.GameObjectVector3Pair[] combineDeactivate;
    
    [Header("Important: Use \"InitColliders\"!")]
    [SerializeField]
    protected List<Collider> _colliders;

    /// <summary>
    /// Set to true only by Place and never cleared here.
    /// </summary>
    private bool _isPlaced;
    

    [Tooltip("Behaviours That activates after place")]
    [SerializeField] private MonoBehaviour[] _activateBehaviours;


    [Header("Save Instance")]
    [SerializeField] private InstanceSave __instanceSave;


    [Header("Important: Set Size! ")]
    [Tooltip("Bug: Wrong Matrix Incert! ")]
    [SerializeField] public Vector3 Size = Vector3.up;

    
    //try to cache
    private Quaternion quaternion180Y = new Quaternion(0, 1, 0, 0);
    //try to cache
    private Quaternion quaternion90Y = Quaternion.Euler(0, 90, 0);
    /// <summary>
    /// Turns the incoming offset 180° about Y, then hides the object of the first combineDeactivate
    /// entry whose doubled offset, rotated and scaled by this transform, matches it to within 0.1
    /// rounding. A zero offset means the piece itself and returns with a warning.
    /// </summary>
    public void SetActiveCombines(Vector3 worldSpaceCombines, bool state = false)
    {
        worldSpaceCombines = quaternion180Y * worldSpaceCombines;

        if (worldSpaceCombines == Vector3.zero)
        {
            UnityEngine.Debug.LogWarning("[BuildObject] Found My Self");
            return;
        }

        Extensions.GameObjectVector3Pair match = null;
        foreach (Extensions.GameObjectVector3Pair item in combineDeactivate)
        {
            // TransformVector ignores position, so the stored offsets stay relative. With no
            // rotation and unit scale, an entry offset of (0.5, 0, 0) becomes (1, 0, 0).
            Vector3 trs = transform.TransformVector(item.second * 2);
            bool isFound = GALMEZA.Patterns.Base.Round(trs, 0.1f) == GALMEZA.Patterns.Base.Round(worldSpaceCombines, 0.1f);
            if (isFound)
            {
                match = item;
                break;
            }
        }

        if (match != null && match.first != null)
        {
            match.first.SetActive(false);
        }
    }

    private void Reset()
    {
    }
     
    //Important: Use It!
    [ContextMenu("Init Colliders")]
    protected void InitColliders()
    {
        // Collects the colliders on this object and its children and disables them all. They stay
        // off until ActivateColliders, so this must have run for _colliders to be filled.
        _colliders = new List<Collider>();
        _colliders.AddRange(GetComponentsInChildren<Collider>());

        foreach (Collider col in _colliders)
        {
            col.enabled = false;
        }
    }


    //important: there are not only for matrix! Use in pick cube mechanic! 
    public void ActivateColliders()
    {
        foreach (Collider col in _colliders)
        {
            // Skips entries that are null, including destroyed colliders, which Unity compares as
            // null.
            if (col != null)
            {
                col.enabled = true;
            }
        }
    }

    public bool IsPlaced => _isPlaced;

    /// <summary>
    /// Marks the piece placed and enables its behaviours and colliders before any save
    /// registration. Pass add false when rebuilding from a save to avoid registering it again.
    /// </summary>
    public void Place(IInstanceSave saveObject, bool add = true)
    {
        _isPlaced = true;
        ActivateBehaviours();
        ActivateColliders();
        
        if (add)
        {
            AddToSave(saveObject);
        }
    }

    public void AddToSave(IInstanceSave saveObject)
    {
        if (saveObject == null)
        {
            saveObject = GetComponent<IInstanceSave>();
        }

        // Uses the save component's HandlerId when one exists, otherwise Unity's instance id.
        int id = saveObject != null ? saveObject.HandlerId : GetInstanceID();
        SaveController.Instance.AddObject(this, id);
    }
    public void ActivateBehaviours()
    {
        for (int i = 0; i < _activateBehaviours.Length; i++)
        {
            // Null slots in the behaviour list are skipped.
            if (_activateBehaviours[i] != null)
            {
                _activateBehaviours[i].enabled = true;
            }
        }
    }

    public virtual void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handler attached only while
        // enabled, and only once.
        EnvironmentObject component = GetComponent<EnvironmentObject>();
        if (component)
        {
            component.OnDestroyHandlerLocal += OnEnvironmentDestroy;
        }
    }

    public virtual void OnDisable()
    {
        EnvironmentObject component = GetComponent<EnvironmentObject>();
        if (component)
        {
            component.OnDestroyHandlerLocal -= OnEnvironmentDestroy;
        }
    }

    public void OnEnvironmentDestroy()
    {
        UnityEngine.Debug.Log("OnEnvironmentDestroy");
        MatrixManager.Instance.DeleteElementWithDependencies(this, null);
    }



    public InstanceSave InstanceSave
    {
        get
        {
            // Looked up lazily and cached. Until a component is found, each access calls
            // GetComponent again.
            if (__instanceSave == null)
            {
                __instanceSave = GetComponent<InstanceSave>();
            }

            return __instanceSave;
        }
    }
}    
