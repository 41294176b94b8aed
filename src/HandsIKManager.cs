/*
 * Drives Final IK solvers for a character's hands and aim every frame after animation. Every aim
 * solver and both hand limb solvers are disabled at Awake, so they run only when this component
 * updates them in LateUpdate. Equipping a weapon selects the aim solver paired with its attack
 * type. In LateUpdate, the animator's HandsWeight float sets the aim weight directly and the limb
 * weight inversely, unless UseWeight replaces the limb input with Weight. Context-menu helpers
 * fill in the bone chain, aimed transform and target of every aim solver.
 */
using System.Linq;
using GameItems;
using GALMEZA.Game;
using RootMotion;
using RootMotion.FinalIK;
using UnityEngine;

[System.Serializable]
public class PairAimIkAttackType
{
    public GameItems.AttackType Type;
    public AimIK Ik;
}

public class HandsIKManager : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    public bool UseWeight;
    public float Weight;
    [SerializeField] private LimbIK _leftHand, _rightHand;
    [SerializeField] private PairAimIkAttackType[] aimIk;
    [SerializeField] private PairAimIkAttackType _ActivePair;

    [Header("Development")] [SerializeField]
    private Transform ShoulderTransform;

    [SerializeField] private int transfromsCount;

    public Transform _RightHandTransformran;
    public Transform _AimIkTarget;

    [Header("Hands LimbsIK")] public bool IsEnabledHandsIK = true;


    [Header("LookAtIK")] public bool IsEnabledLookIK = true;

    public void Init()
    {
        foreach (var pairAimIkAttackType in aimIk)
        {
            if (pairAimIkAttackType.Ik)
                pairAimIkAttackType.Ik.enabled = false;
        }

        _leftHand.enabled = false;
        _rightHand.enabled = false;
    }


    public void Awake()
    {
        Init();
        // Subscribed in Awake and removed in OnDestroy, so the active pair follows equips even
        // while the component is disabled.
        EquipSystem.OnWeaponEquiped += SetActivePair;
    }

    public void OnDestroy()
    {
        EquipSystem.OnWeaponEquiped -= SetActivePair;
    }

    public void SetActivePair(global::Game.DataBase.Weapon weapon)
    {
        if (weapon != null) SetActivePair(weapon.AttackType);
    }

    public void SetActivePair(AttackType type)
    {
        // An attack type with no pair leaves _ActivePair null, which UpdateLook treats as no
        // aiming.
        _ActivePair = aimIk.FirstOrDefault(x => x.Type == type);
    }

    public void UpdateHandsLimbsIK(float handsWeight)
    {
        if (IsEnabledHandsIK == false)
            return;

        // Limb weights are inverted: a handsWeight of 0.25 gives 0.75 for both position and
        // rotation on both hands.
        _leftHand.solver.IKPositionWeight = 1 - handsWeight;
        _leftHand.solver.IKRotationWeight = 1 - handsWeight;
        _rightHand.solver.IKPositionWeight = 1 - handsWeight;
        _rightHand.solver.IKRotationWeight = 1 - handsWeight;

        _leftHand.UpdateSolverExternal();
        _rightHand.UpdateSolverExternal();
    }

    public void UpdateLook(float handsWeight)
    {
        if (IsEnabledLookIK == false)
            return;

        if (_ActivePair == null) return;
        if (_ActivePair.Ik == null) return;

        _ActivePair.Ik.solver.IKPositionWeight = handsWeight;

        _ActivePair.Ik.solver.Update();
    }

    public void LateUpdate()
    {
        var handsWeight = _animator.GetFloat("HandsWeight");
        if (UseWeight)
            UpdateHandsLimbsIK(1 - Weight);
        else
            UpdateHandsLimbsIK(handsWeight);

        UpdateLook(handsWeight);
    }

    public IKSolver.Bone[] GetBones()
    {
        // Walks down from ShoulderTransform through each bone's first child; for example,
        // transfromsCount 3 gives the shoulder, its child and that child's child.
        IKSolver.Bone[] bones = new IKSolver.Bone[transfromsCount];
        for (int i = 0; i < bones.Length; i++)
        {
            if (i == 0)
            {
                bones[i] = new IKSolver.Bone(ShoulderTransform);
            }
            else
            {
                bones[i] = new IKSolver.Bone(bones[i - 1].transform.GetChild(0));
            }
        }

        return bones;
    }

    [ContextMenu("Set Bones")]
    private void SetBones()
    {
        IKSolver.Bone[] bones = GetBones();
        foreach (var pairAimIkAttackType in aimIk)
        {
            pairAimIkAttackType.Ik.solver.bones = bones;
        }
    }

    [ContextMenu("Set Transform To Aim")]
    private void SetAim()
    {
        foreach (var pairAimIkAttackType in aimIk)
        {
            pairAimIkAttackType.Ik.solver.transform = _RightHandTransformran;
        }
    }

    [ContextMenu("Set Aim Target")]
    private void SetAimTarget()
    {
        foreach (var pairAimIkAttackType in aimIk)
        {
            pairAimIkAttackType.Ik.solver.target = _AimIkTarget;
        }
    }
}
