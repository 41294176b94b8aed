/// <summary>
/// The sound zone states the ambient and additive sound machines register a sound for.
/// </summary>
public enum AmbientSoundState
{
    None = 0,
    Beach = 1,
    Forest = 2,
    Jungle = 3,
    Cave = 4,
    Ocean = 5
}
