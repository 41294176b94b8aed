/*
 * Runs the player's attacks with the equipped weapon. A click, or auto-attack while the crosshair
 * is on an EnvironmentObject, calls Attack, which starts SetAction; SetAction picks an attack
 * coroutine by the weapon's AttackType and clears _setAction and _attack when it ends, so only one
 * attack runs at a time. The attack coroutines wait on the Animator float "AttackProgress", toggle
 * "IsAttack", find targets with GetHitted along the crosshair ray, apply damage, spend ammunition
 * and wear the weapon. SetWeapon swaps the weapon and cancels any running attack, and PlayerUpdate
 * refreshes the crosshair state.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Game.DataBase;

[RequireComponent(typeof(AudioSource))]
public class PlayerAttack : AutoSingletonMonoBehaviour<PlayerAttack>
{
    [SerializeField]
    Animator _animator;
    public static event Action OnAttack;

    CharacterController _collider;

    public float BaseDamage;

    public Weapon EquipedWeapon = null;
    /// <summary>
    /// The inventory record whose Id matches the equipped weapon; it is handed to DisdurableWeapon
    /// after each attack.
    /// </summary>
    public InventoryRecord EquipedWeaponDurability = null;

    [Header("Bow")]
    public Transform ArrowDot;
    public Transform ArrowTarget;

    [Header("Shoot")]
    public GALMEZA.Reusable.Scriptable.SimpleAudioEvent _shootAudio;
    public AudioSource _attackAudioSource;

    bool isFishing = false;

    public const string attackButtonName = "Pickup";

    public static bool _autoAttack = false;
    /// <summary>
    /// Static, so shared by every instance; the change event fires only when the value really
    /// changes, e.g. setting false while already false raises nothing.
    /// </summary>
    public static bool AutoAttack
    {
        get { return _autoAttack; }
        set { if (_autoAttack != value) { _autoAttack = value; OnAutoAttackChange?.Invoke(_autoAttack); } }
    }
    public static event Action<bool> OnAutoAttackChange;

    public Animator Animator
    {
        // Resolved once and cached: the serialized Animator, else one on this object, else one in
        // its children.
        get { return _animator ?? (_animator = GetComponent<Animator>() ?? GetComponentInChildren<Animator>()); }
    }
    CharacterController _Collider
    {
        // Resolved once and cached from this object or its parents.
        get { return _collider ?? (_collider = GetComponentInParent<CharacterController>()); }
        set { _collider = value; }
    }
    void OnEnable()
    {
        UserControl.OnClicked += OnClick;
        EquipSystem.OnWeaponEquiped += SetWeapon;
        PlayerStats.OnPlayerUpdate += PlayerUpdate;
    }
    void OnDisable()
    {
        UserControl.OnClicked -= OnClick;
        EquipSystem.OnWeaponEquiped -= SetWeapon;
        PlayerStats.OnPlayerUpdate -= PlayerUpdate;
    }
    public void SetWeapon(Weapon weapon)
    {
        EquipedWeapon = weapon;
        EquipedWeaponDurability = weapon == null ? null : DataBaseManager.GameDataBase.GetRecord<InventoryRecord, InventoryRecord>(x => x.Id == weapon.Id);
        // Any running attack is stopped so it never finishes with a weapon that is no longer
        // equipped; its animation ends and an arrow or bullet it loaded goes back to the pool.
        if (_setAction != null)
        {
            StopCoroutine(_setAction);
            _setAction = null;
        }
        if (_attack != null)
        {
            StopCoroutine(_attack);
            _attack = null;
            Animator.SetBool("IsAttack", false);
            AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(ArrowDot);
        }
    }
    /// <summary>
    /// Clears the running attack and the "Attack" bool, then calls DisdurabilityFishingRod by name
    /// one second later through Invoke.
    /// </summary>
    void FinishFishing(bool success)
    {
        _attack = null;
        Animator.SetBool("Attack", false);
        Invoke("DisdurabilityFishingRod", 1);
    }

    void DisdurabilityFishingRod()
    {
    }

    private void RefreshArrows()
    {

    }

    /// <summary>
    /// Each frame turns the arrow's up axis toward the target; the loop ends once ArrowDot has no
    /// children, which happens when the arrow is detached at launch or despawned.
    /// </summary>
    IEnumerator Sync(Transform arrowDot, Transform arrowTarget)
    {
        while (ArrowDot.childCount > 0)
        {
            arrowDot.up = arrowTarget.position - arrowDot.position;
            yield return null;
        }
    }

    IEnumerator BowAttack()
    {
        Debug.Log("[BowAttack]");
        var eo = this.GetHitted<EnvironmentObject>(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay, out RaycastHit hit, 1f);
        // If an attack animation is already in progress, the coroutine ends before touching any
        // state.
        if (Animator.GetFloat("AttackProgress") > 0) yield break;

        Animator.SetBool("IsAttack", true);
        // With no supply equipped, FirstOrDefault gives the default pair, so supplyKey and
        // inventoryRecord are both null and the "Wrong Supply" tip is shown.
        var supplyKeyValue = SingletonMonoBehaviour<EquipSystem>.Instance.EquipedItems.FirstOrDefault(x => x.Key.EquipReference == GameItems.EquipReference.Supply);
        InventoryRecord inventoryRecord = supplyKeyValue.Value;


        Supply supplyKey = supplyKeyValue.Key as Supply;


        GameObject arrow = null;
        // An arrow is loaded only when the supply matches the weapon's attack type, a record
        // exists and both Count and EquipedCount are above zero; otherwise the draw still plays
        // and the weapon still wears, but nothing is launched.
        if (supplyKey != null && supplyKey.AttackType == EquipedWeapon.AttackType)//check arrow
        {
            if (inventoryRecord != null)
            {
                if (inventoryRecord.Count > 0)
                {

                    if (inventoryRecord.EquipedCount > 0)
                    {
                        // Spawned as a child of ArrowDot so it follows the bow while the string is
                        // drawn.
                        arrow = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(Resources.Load("Items/" + inventoryRecord.Name) as GameObject, ArrowDot.position, ArrowDot.rotation, ArrowDot, Vector3.one);
                        StartCoroutine(Sync(arrow.transform, ArrowTarget));
                    }

                }
                else SingletonMonoBehaviour<TipsController>.Instance.SetTip("Not Enought Arrows.", false);
            }
        }
        else SingletonMonoBehaviour<TipsController>.Instance.SetTip("Wrong Supply Equiped.", false);

        while (Animator.GetFloat("AttackProgress") < 1) yield return null;
        while (CnControls.CnInputManager.GetButton("Screen Touch")) yield return null;
        // The arrow flies at what is aimed at when it is released.
        eo = this.GetHitted<EnvironmentObject>(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay, out hit, 1f);

        // Detaching the arrow from ArrowDot also ends the Sync loop.
        if (arrow)
        {
            ArrowScript arrowScript = arrow.GetComponent<ArrowScript>();
            if (arrowScript)
            {
                arrowScript.transform.parent = null;
                // Captured in a local so the hit callback uses the weapon of this shot; damage is
                // weapon, base and supply damage summed, e.g. 10 + 5 + 3 gives 18.
                var weapon = EquipedWeapon;
                arrowScript.LaunchTo(eo, (reciver, sender) =>
                {
                    reciver.GetDamage(weapon.Damage + BaseDamage + supplyKey.Damage, weapon.DefensePenetration + supplyKey.DefensePenetration, transform, sender.position, null);
                    SingletonMonoBehaviour<TargetInfoUIController>.Instance.SetInto(reciver.Health.Percents, reciver.DisplayName);
                });
                inventoryRecord.Count--;
                inventoryRecord.EquipedCount--;
            }
        }
        // Durability is spent whether or not an arrow was fired or hit.
        SingletonMonoBehaviour<EquipSystem>.Instance.DisdurableWeapon(EquipedWeaponDurability, EquipedWeapon);
        Animator.SetBool("IsAttack", false);
    }


    /// <summary>
    /// Same ammunition check as the bow, but the bullet stays at ArrowDot unsynced. It waits for
    /// full draw and touch release, clears "IsAttack", plays sound and flicker once progress falls
    /// below 0.9, and hits once it falls below 0.5 plus one frame.
    /// </summary>
    IEnumerator ShootOneHand()
    {
        Debug.Log("[ShootOneHand]");

        var eo = this.GetHitted<EnvironmentObject>(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay, out RaycastHit hit, 1f);
        if (Animator.GetFloat("AttackProgress") > 0) yield break;

        Animator.SetBool("IsAttack", true);

        var supplyKeyValue = SingletonMonoBehaviour<EquipSystem>.Instance.EquipedItems.FirstOrDefault(x => x.Key.EquipReference == GameItems.EquipReference.Supply);
        InventoryRecord inventoryRecord = supplyKeyValue.Value;

        Supply supplyKey = supplyKeyValue.Key as Supply;

        GameObject arrow = null;
        if (supplyKey != null && supplyKey.AttackType == EquipedWeapon.AttackType)//check arrow
        {
            if (inventoryRecord != null)
            {
                if (inventoryRecord.Count > 0)
                {

                    if (inventoryRecord.EquipedCount > 0)
                    {
                        arrow = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(Resources.Load("Items/" + inventoryRecord.Name) as GameObject, ArrowDot.position, ArrowDot.rotation, ArrowDot, Vector3.one);
                    }

                }
                else SingletonMonoBehaviour<TipsController>.Instance.SetTip("Not Enought Arrows.", false);
            }
        }
        else SingletonMonoBehaviour<TipsController>.Instance.SetTip("Wrong Supply Equiped.", false);

        while (Animator.GetFloat("AttackProgress") < 1) yield return null;

        while (CnControls.CnInputManager.GetButton("Screen Touch")) yield return null;

        Animator.SetBool("IsAttack", false);

        while (Animator.GetFloat("AttackProgress") > 0.9f) yield return null;

        // Sound and muzzle effect fire together, after release, before the hit test.
        _shootAudio.Play(_attackAudioSource);

        // The flicker runs only if the equipped weapon object has a ShootingWeapon component.
        ShootingWeapon shootEffect = SingletonMonoBehaviour<EquipSystem>.Instance._weaponEquiped.GetComponent<ShootingWeapon>();

        if (shootEffect) StartCoroutine(shootEffect.Flicker());

        while (Animator.GetFloat("AttackProgress") > 0.5f) yield return null;

        yield return null;

        eo = this.GetHitted<EnvironmentObject>(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay, out hit, 1f);

        // Only a loaded bullet hits.
        if (eo && arrow)
        {
            // Unlike the bow, supply damage and penetration are not added here.
            eo.GetDamage(EquipedWeapon.Damage + BaseDamage, EquipedWeapon.DefensePenetration, transform, hit.point, hit.collider);
            eo.Effector.SpawnParticles(hit);

            if (SingletonMonoBehaviour<TargetInfoUIController>.Instance)
                SingletonMonoBehaviour<TargetInfoUIController>.Instance.SetInto(eo.Health.Percents, eo.DisplayName);
            else Debug.LogWarning("NO TargetInfoUIController");
        }
        // The bullet loaded before firing is spent by the shot, as the bow spends its arrow.
        if (arrow)
        {
            AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(arrow);
            inventoryRecord.Count--;
            inventoryRecord.EquipedCount--;
        }
        SingletonMonoBehaviour<EquipSystem>.Instance.DisdurableWeapon(EquipedWeaponDurability, EquipedWeapon);
    }

    /// <summary>
    /// The hit lands when the animation reaches halfway; with no target in reach the coroutine ends
    /// and the weapon does not wear.
    /// </summary>
    IEnumerator MeleeAttack()
    {
        if (Animator.GetFloat("AttackProgress") > 0) yield break;

        Animator.SetBool("IsAttack", true);

        while (Animator.GetFloat("AttackProgress") < 0.5f) yield return null;

        Animator.SetBool("IsAttack", false);

        // A 0.3 radius sphere cast along the crosshair ray, up to the weapon's AttackRange.
        var environmentObject = this.GetHitted<EnvironmentObject>(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay, out RaycastHit hit, .3f);

        if (!environmentObject) yield break;

        environmentObject.GetDamage(EquipedWeapon.Damage + BaseDamage, EquipedWeapon.DefensePenetration, transform, hit.point, hit.collider);

        if (environmentObject.Effector)
            environmentObject.Effector.SpawnParticles(hit);

        SingletonMonoBehaviour<TargetInfoUIController>.Instance.SetInto(environmentObject.Health.Percents, environmentObject.DisplayName);


        SingletonMonoBehaviour<EquipSystem>.Instance.DisdurableWeapon(EquipedWeaponDurability, EquipedWeapon);
    }

    /// <summary>
    /// Waits for progress to rise past 0.5 and fall back, then casts, including trigger colliders,
    /// for a drop to collect.
    /// </summary>
    IEnumerator BucketAttack()
    {
        if (Animator.GetFloat("AttackProgress") > 0) yield break;

        Animator.SetBool("IsAttack", true);

        while (Animator.GetFloat("AttackProgress") < 0.5f) yield return null;
        while (Animator.GetFloat("AttackProgress") > 0.5f) yield return null;

        Animator.SetBool("IsAttack", false);

        var drop = this.GetHitted<GameItems.DropBase>(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay, out RaycastHit hit, .3f, QueryTriggerInteraction.Collide);

        if (!drop) yield break;

        // Continues only if the drop is pickupable or has a non-zero PickupTime.
        if (!drop.IsPickupAble && drop.PickupTime == 0) yield break;

        drop.GetDrop(Animator.transform.position);

        SingletonMonoBehaviour<EquipSystem>.Instance.DisdurableWeapon(EquipedWeaponDurability, EquipedWeapon);
    }

    /// <summary>
    /// Returns null and an empty hit when no weapon is equipped. Otherwise it sphere-casts on all
    /// layers up to the weapon's AttackRange, skips colliders under the player's own root, and
    /// keeps the last entry in the returned array that has a T on its collider or a parent; hit
    /// describes that same entry.
    /// </summary>
    public T GetHitted<T>(Ray ray, out RaycastHit hit, float raduis = 0.2f, QueryTriggerInteraction qi = QueryTriggerInteraction.Ignore) where T : MonoBehaviour
    {
        T value = null;

        hit = new RaycastHit();

        if (EquipedWeapon == null) return null;

        var raycastHits = Physics.SphereCastAll(ray, raduis, EquipedWeapon.AttackRange, ~0, qi);
        foreach (var raycastHit in raycastHits)
        {
            if (raycastHit.transform.root == transform.root) continue;
            T envObj = raycastHit.collider.GetComponentInParent<T>() ?? raycastHit.collider.GetComponent<T>();
            if (envObj == null) continue;
            hit = raycastHit;

            value = envObj;
        }
        return value;
    }

    /// <summary>
    /// The running attack coroutine; while set, Attack starts nothing new.
    /// </summary>
    IEnumerator _attack;

    public IEnumerator FishingDelay() { yield return new WaitForSecondsRealtime(5f); isFishing = false; }

    void PlayerUpdate()
    {
        UpdateCrossHair(SingletonMonoBehaviour<CharacterMove>.Instance._firstPersonCamera._cameraTransform);
    }

    void UpdateCrossHair(Transform cameraTransform)
    {
        // Without a crosshair controller the crosshair state is left unchanged.
        if (!SingletonMonoBehaviour<CrossHairUIController>.Instance) return;
        if (EquipedWeapon == null)
        {
            SingletonMonoBehaviour<CrossHairUIController>.Instance.AddState(CrossHairUIController.CrossHairStates.CanAttack, false);
            return;
        }

        // Without a main camera no target is cast for and the no-target branch runs.
        var eo = Camera.main ? this.GetHitted<EnvironmentObject>(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay, out RaycastHit hit, 0.3f) : null;
        if (eo)
        {
            var ai = eo as GALMEZA.Game.AI.SmartAI;
            if (ai)
            {
                SingletonMonoBehaviour<CrossHairUIController>.Instance.UpdateTarget(ai != null ? ai.RigidCollider.bounds.center : eo.transform.position + eo.transform.up);

                // For AI targets the marker is placed on the collider's bounds centre; a tamed one
                // shows Peace, any other CanAttack.
                if (ai.SmartAiTame && ai.SmartAiTame.IsTamed)
                    SingletonMonoBehaviour<CrossHairUIController>.Instance.AddState(CrossHairUIController.CrossHairStates.Peace, true);
                else
                    SingletonMonoBehaviour<CrossHairUIController>.Instance.AddState(CrossHairUIController.CrossHairStates.CanAttack, true);
            }
            else
            {
                // Any other EnvironmentObject clears the crosshair and shows CanAttack without
                // Peace.
                SingletonMonoBehaviour<CrossHairUIController>.Instance.Clear();
                SingletonMonoBehaviour<CrossHairUIController>.Instance.AddState(CrossHairUIController.CrossHairStates.Peace, false);
                SingletonMonoBehaviour<CrossHairUIController>.Instance.AddState(CrossHairUIController.CrossHairStates.CanAttack, true);
            }

            // Auto-attack asks for an attack on every update with a target; Attack itself turns
            // requests away while one is running.
            if (AutoAttack) Attack(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay);
        }
        else
        {
            // Losing the target turns auto-attack off, raising the change event if it was on.
            AutoAttack = false;
            SingletonMonoBehaviour<CrossHairUIController>.Instance.Clear();
            SingletonMonoBehaviour<CrossHairUIController>.Instance.AddState(CrossHairUIController.CrossHairStates.CanAttack, false);
            SingletonMonoBehaviour<CrossHairUIController>.Instance.AddState(CrossHairUIController.CrossHairStates.Peace, false);
        }
    }

    public void OnClick(Vector3 pos)
    {
        // A click on something interactable attacks only when a hitable target is under the
        // crosshair; any other click always tries to attack.
        if (GALMEZA.Game.Interact.InteractionController.Instance.CanInteract(pos) != null)
        {
            Debug.Log("Can interact");
            if (!CanAttack()) return;
        }
        Attack(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay);
    }

    public bool CanAttack()
    {
        if (EquipedWeapon == null) return false;
        var eo = this.GetHitted<EnvironmentObject>(SingletonMonoBehaviour<CrossHairUIController>.Instance.attackRay, out RaycastHit hit, 0.3f);

        // Needs a weapon, a target in range and that target's IsHitable flag.
        return eo && eo.IsHitable;
    }

    public float aimRaduis = 0.75f;


    IEnumerator _setAction;
    public void Attack(Ray ray)
    {
        // Starts only with a weapon, an active object for the coroutine, AttackProgress at exactly
        // 0 and no attack already set or running.
        if (EquipedWeapon != null && gameObject.activeInHierarchy && Animator.GetFloat("AttackProgress") == 0 && _setAction == null && _attack == null)
        {
            _setAction = SetAction(EquipedWeapon);
            StartCoroutine(_setAction);
        }
    }

    /// <summary>
    /// Spear reuses the melee attack; any other type leaves _attack null, so the yield only waits a
    /// frame.
    /// </summary>
    IEnumerator SetAction(Weapon equipedWeapon)
    {
        Debug.Log("[Attack] Weapon: " + _attack + equipedWeapon + equipedWeapon.AttackType);
        switch (equipedWeapon.AttackType)
        {
            case GameItems.AttackType.ShootOneHand:
                _attack = ShootOneHand();
                break;
            case GameItems.AttackType.Bow:
                _attack = BowAttack();
                break;
            case GameItems.AttackType.Bucket:
                _attack = BucketAttack();
                break;
            case GameItems.AttackType.Melee:
                _attack = MeleeAttack();
                break;

            case GameItems.AttackType.Spear:
                _attack = MeleeAttack();
                break;
        }
        // Unity runs the yielded enumerator as a nested coroutine and resumes here when it ends;
        // clearing both fields afterwards lets the next Attack call through.
        yield return _attack;
        _attack = null;
        _setAction = null;
    }
}
