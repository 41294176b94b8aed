/*
 * One ambient state of a SoundStateMachine, which plays its fading audio event on the audio source
 * the machine hands it before changing state.
 */
using GALMEZA.Reusable.Scriptable;
using UnityEngine;

public class GameSoundState : FSMState<SoundStateMachine, AmbientSoundState>
{
    public FadingAudioEvent AudioEvent;
    public AmbientSoundState _state;
    public AudioSource AudioSource;

    public GameSoundState(PairStateSound pair)
    {
        _state = pair.state;
        AudioEvent = pair.AudioEvent;
    }

    public override AmbientSoundState StateID
    {
        get { return _state; }
    }

    public override bool IsActive()
    {
        return AudioSource != null && AudioSource.isPlaying;
    }

    public override void Enter()
    {
        if(!AudioEvent) {  return; }
        AudioEvent.Play(AudioSource);
        // Volume is zeroed after Play so the clip starts silent and fades up to a random level
        // from the event's range.
        AudioSource.volume = 0;
        AudioEvent.Fade(AudioEvent.Volume.GetRandomValue(), AudioSource, this.Entity);
    }

    public override void Exit()
    {
        if (AudioSource)
        {
            // The machine's two sources swap, so this one is remembered as the last one while it
            // fades out.
            Entity.ActiveAudioSource = Entity.LastAudioSource ;
            Entity.LastAudioSource = AudioSource;
        }

        if(AudioEvent) { AudioEvent.Fade(0, AudioSource, this.Entity); }
    }
}
