/*
 * Drives the game's sound classes in a scene built in code. World creates a GameSoundManager with
 * an ambient and an additive SoundStateMachine, a zone manager, and a player whose first-person
 * camera transform the tests move, plus one SoundZone per tuple given. Machine gives each machine
 * two AudioSources, and Beach and Forest events that each hold one generated clip, so the machines
 * differ only in clip length. Frames advances time in 1/30 s steps and calls
 * PlayerStats.PlayerUpdate before every engine frame. Playing turns both sources into one string
 * so a single assertion checks zone choice, crossfade volumes, additive replays and SetState
 * rules.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Reusable.Scriptable;
using UnityEngine;
using Xunit;
using S = AmbientSoundState;

// The ambient and additive sounds that follow the camera's sound zone.
public class SoundTests : GameTest
{
    /// <summary>
    /// The head transform that World creates; moving it is how a test puts the listener inside or
    /// outside zones.
    /// </summary>
    Transform _camera;
    GameSoundManager _sound;

    /// <summary>
    /// Clip length in samples is 44100 * clipSeconds at 44100 Hz mono, e.g. 3 s gives 132300
    /// samples; the ambient machine's 60 s clips outlast every test here, while the additive 3 s
    /// clips end often enough for replays to be measured.
    /// </summary>
    static SoundStateMachine Machine(string name, Transform parent, float clipSeconds)
    {
        var m = HelperTests.Add<SoundStateMachine>(name, parent);
        (m.ActiveAudioSource, m.LastAudioSource) = (m.gameObject.AddComponent<AudioSource>(), m.gameObject.AddComponent<AudioSource>());
        // Only Beach and Forest are registered, so any other state, such as Cave in the last test,
        // is unknown to the machine.
        return GameTest.Set(m, "possibleStates", new[] { S.Beach, S.Forest }.Select(s =>
        {
            var e = ScriptableObject.CreateInstance<FadingAudioEvent>();
            e.clips = new[] { AudioClip.Create(s.ToString(), (int)(44100 * clipSeconds), 1, 44100, false) };
            return new PairStateSound { state = s, AudioEvent = e };
        }).ToArray());
    }

    void World(params (S state, Vector3 scale, float x)[] zones)
    {
        // Each call builds a fresh manager and replaces _sound and _camera, so a test must call
        // World exactly once before touching them.
        _sound = HelperTests.Add<GameSoundManager>("Sound");
        _sound.AmbientStateMachine = Machine("Ambient", _sound.transform, 60);
        _sound.AdditiveStateMachine = Machine("Additive", _sound.transform, 3);
        HelperTests.Add<SoundZoneManager>("Zones");
        // The player object is created inactive and only serves to carry the camera reference.
        var move = HelperTests.Obj("Player", null, false).AddComponent<CharacterMove>();
        move._firstPersonCamera = new FirstPersonCamera { _cameraTransform = _camera = new GameObject("Head").transform };
        foreach (var (state, scale, x) in zones)
        {
            var zone = HelperTests.Add<SoundZone>(state + "Zone");
            (zone.state, zone.transform.position, zone.transform.localScale) = (state, new Vector3(x, 0, 0), scale);
            zone.InitializeBounds();
        }
    }

    // What PlayerStats.Update does each frame.
    static void Frames(float seconds)
    {
        // Steps of 1/30 s until the total reaches the argument, e.g. 2.5 s runs about 75 frames;
        // float accumulation can add one more.
        for (float t = 0; t < seconds; t += 1 / 30f) { PlayerStats.PlayerUpdate(); Engine.Frame(); }
    }

    /// <summary>
    /// GetComponents returns the sources in AddComponent order, so the first entry is
    /// ActiveAudioSource and the second LastAudioSource; a silent source prints "-" and volume is
    /// rounded to one decimal.
    /// </summary>
    static string Playing(SoundStateMachine m) =>
        string.Join(",", m.GetComponents<AudioSource>().Select(s => s.isPlaying ? s.clip.name + ":" + s.volume.ToString("0.0") : "-"));

    [Fact]
    public void SmallestZoneAroundTheCameraCrossfadesAndTheAdditiveSoundReplays()
    {
        // At x = -20 the camera is inside Beach only; at x = 20 it is inside both, and the smaller
        // Forest zone must win.
        World((S.Beach, Vector3.one * 100, 0), (S.Forest, Vector3.one * 10, 20));
        _camera.position = new Vector3(-20, 0, 0);
        // After 2.5 s the Beach fade-in has reached full volume on the first source.
        Frames(2.5f);
        Assert.Equal("Beach:1.0,-", Playing(_sound.AmbientStateMachine));
        _camera.position = new Vector3(20, 0, 0);
        Frames(1);
        // One second into the crossfade, both sources sit at half volume.
        Assert.Equal("Beach:0.5,Forest:0.5", Playing(_sound.AmbientStateMachine));
        // Index 1 is LastAudioSource, where the additive Forest sound plays.
        var additive = _sound.AdditiveStateMachine.GetComponents<AudioSource>()[1];
        Assert.Equal("Forest", additive.clip.name);
        float stopped = 0;
        var pauses = new List<float>();
        // Runs at most 600 frames (20 s) and records the gap between each stop and the next start;
        // it ends once two gaps are seen.
        for (int i = 0; i < 600 && pauses.Count < 2; i++)
        {
            var was = additive.isPlaying;
            Frames(1 / 30f);
            if (was && !additive.isPlaying) stopped = Time.time;
            if (!was && additive.isPlaying) pauses.Add(Time.time - stopped);
        }
        // By now the ambient crossfade has finished: the first source is silent and Forest plays
        // at full volume on the second.
        Assert.Equal("-,Forest:1.0", Playing(_sound.AmbientStateMachine));
        Assert.Equal(2, pauses.Count);
        Assert.All(pauses, p => Assert.InRange(p, 2, 5.1f));                 // a 3 s clip, then a 2 to 5 s pause
    }

    [Theory]
    [InlineData(1, 20, 10, 0, S.Forest)]   // squared scale: (1,1,20) counts as bigger than (10,10,10)
    [InlineData(5, 5, 5, 0, S.Beach)]      // a tie keeps the first zone
    [InlineData(5, 5, 10, 4, S.Forest)]    // only the big zone holds the camera
    [InlineData(5, 5, 5, 50, S.None)]      // no zone: the state is kept
    public void ZoneChoice(float beachXY, float beachZ, float forest, float x, S expected)
    {
        World((S.Beach, new Vector3(beachXY, beachXY, beachZ), 0), (S.Forest, Vector3.one * forest, 0));
        // GetZone is checked directly first; it returns null when no zone holds the point, and the
        // test maps that to None.
        var zone = SoundZoneManager.Instance.GetZone(new Vector3(x, 0, 0));
        Assert.Equal(expected, zone ? zone.state : S.None);
        _camera.position = new Vector3(x, 0, 0);
        Frames(0.5f);
        // Half a second of fade-in gives volume 0.2 on the first source; with no zone, both
        // sources stay silent.
        Assert.Equal(expected == S.None ? "-,-" : expected + ":0.2,-", Playing(_sound.AmbientStateMachine));
    }

    [Fact]
    public void SameStateDoesNotRestartAndAnUnknownStateThrows()
    {
        World();
        // One short run lets the components start before SetState is called by hand.
        Frames(0.1f);
        var m = _sound.AmbientStateMachine;
        m.SetState(S.Beach);
        Frames(3);
        m.SetState(S.Beach);
        Frames(0.1f);
        // A first-source time of 3 to 3.3 s shows the second SetState(Beach) kept the clip running
        // rather than restarting it at 0.
        Assert.InRange(m.GetComponents<AudioSource>()[0].time, 3, 3.3f);
        Assert.Equal("Beach:1.0,-", Playing(m));
        // Cave is not among possibleStates, so SetState must throw.
        Assert.ThrowsAny<System.Exception>(() => m.SetState(S.Cave));
    }
}
