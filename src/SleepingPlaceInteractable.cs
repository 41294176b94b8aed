/*
 * A sleeping spot that, when used, records the player's current position as the respawn point. It
 * is interactable only while enabled and active.
 */
using UnityEngine;

using GALMEZA.Game.Interact;

using GALMEZA.Game;
using GALMEZA.Patterns;

public class SleepingPlaceInteractable : InteractableBase
{
    public override IconPath IconName
    {
        get
        {
            return IconPath.SleepIcon;
        }
    }
    public override bool CanInteract
    {
        get
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
    public override float InteractTime
    {
        get
        {
            return 0.25f;
        }
    }
    public override void Use()
    {
        SetSpawnPoint();
    }
    public void SetSpawnPoint()
    {
        GameOverManager.Instance.SetRaspawnPosition(CharacterMove.Instance.transform.position);
    }
    private void OnEnable()
    {
        // Sets the interaction layer on the whole hierarchy each time it is enabled.
        GALMEZA.Patterns.Base.SetLayerRecursive(gameObject, (int)LayerEnum.GameInteractable);
    }
    public Transform layingPosition;
    public void SetLaying()
    {
    }
}
