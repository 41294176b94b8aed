/*
 * Wraps a finite state machine of GameSoundStates built from the inspector pairs; until
 * InitializeStateMachine runs, the other calls do nothing. It holds two audio sources that trade
 * places between the state being left and the state being entered. CheckState replays the current
 * state's clip after a random pause.
 */
using GALMEZA.Reusable;
using UnityEngine;

public class SoundStateMachine : MonoBehaviour
{
    public AudioSource ActiveAudioSource;
    public AudioSource LastAudioSource;

    [SerializeField] PairStateSound[] possibleStates;

    FiniteStateMachine<SoundStateMachine, AmbientSoundState> finiteStateMachine;

    public void InitializeStateMachine()
    {
        finiteStateMachine = new FiniteStateMachine<SoundStateMachine, AmbientSoundState>(this);

        foreach (var state in possibleStates)
        {
            finiteStateMachine.RegisterState(new GameSoundState(state));
        }
    }

    public float setTime;
    public RangedFloatValue delay = new RangedFloatValue(2,5,2);

    /// <summary>
    /// Example: if the clip stops at time 10 with a delay of 3, the first check after 13 enters the
    /// state again and draws the next delay.
    /// </summary>
    public void CheckState()
    {
        if(finiteStateMachine == null || finiteStateMachine.CurrentState == null)
        { return; }
        // While the clip plays the pause start moves along, so the pause counts from its end.
        if(finiteStateMachine.CurrentState.IsActive()) { setTime = Time.time; return; }

        if ((Time.time - setTime) > delay.CurrentValue)
        {
            setTime = Time.time;
            delay.CurrentValue = delay.GetRandomValue();
            finiteStateMachine.CurrentState.Enter();
        }
    }

    public void SetState(AmbientSoundState state)
    {
        if(finiteStateMachine == null) {  return; }
        if (finiteStateMachine.CurrentState != null)
        {
            // Asking again for the current state does nothing, so the playing clip is not
            // restarted.
            if(state == finiteStateMachine.GetCurrentState())
            {
                return;
            }
            var current = finiteStateMachine.CurrentState as GameSoundState;
            if(current != null && current.AudioSource)
            { ActiveAudioSource = LastAudioSource; LastAudioSource = current.AudioSource; }
        }

        // The state must be one registered from possibleStates; it plays on whichever source is
        // active after the swap above.
        var next = finiteStateMachine[state] as GameSoundState;
        next.AudioSource = ActiveAudioSource;

        finiteStateMachine.ChangeState(state);
    }

}
