/*
 * Drives two sound state machines, ambient and additive, from where the player is. On each player
 * update the additive machine may replay its clip. Then the smallest sound zone holding the
 * first-person camera picks the state both machines switch to. PairStateSound and
 * PairAwalibleStateSound are inspector pairs of audio and ambient states.
 */
using GALMEZA.Reusable;
using GALMEZA.Reusable.Scriptable;
using UnityEngine;

[System.Serializable]
public class PairStateSound
{
    public AmbientSoundState state;
    public FadingAudioEvent AudioEvent;
}

[System.Serializable]
public class PairAwalibleStateSound
{
    public SimpleAudioEvent ContiniousAudio;
    public AmbientSoundState[] AwalibleStates;
}

public class GameSoundManager : MonoBehaviour
{
    [Header("Ambient")]
    public SoundStateMachine AmbientStateMachine;

    [Header("Additive")]
    public SoundStateMachine AdditiveStateMachine;

    [SerializeField] AmbientSoundState _nextState;

    public void OnEnable()
    {
        PlayerStats.OnPlayerUpdate += PlayerUpdate;
    }

    public void OnDisable()
    {
        PlayerStats.OnPlayerUpdate -= PlayerUpdate;
    }

    public void Start()
    {
        Initialize();
    }

    void OnValidate()
    {
        // Runs in the editor when inspector values change; until Initialize has built the
        // machines, their SetState does nothing.
        SetState(_nextState);
    }

    public void Initialize()
    {
        AmbientStateMachine.InitializeStateMachine();
        AdditiveStateMachine.InitializeStateMachine();
    }

    public void SetState(AmbientSoundState nextState)
    {
        if (AmbientStateMachine != null) { AmbientStateMachine.SetState(nextState); }
        if (AdditiveStateMachine != null) { AdditiveStateMachine.SetState(nextState); }
    }

    public void PlayerUpdate()
    {
        AdditiveStateMachine.CheckState();

        var zone = SingletonMonoBehaviour<SoundZoneManager>.Instance.GetZone
            (SingletonMonoBehaviour<CharacterMove>.Instance._firstPersonCamera._cameraTransform.position);
        // Outside every zone the current state stays.
        if(zone == null) { return; }

        SetState(zone.state);
    }
}
