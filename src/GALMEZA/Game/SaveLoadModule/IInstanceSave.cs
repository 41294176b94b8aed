namespace GALMEZA.Game.SaveLoadModule
{
    /// <summary>
    /// Something with a save id that stays the same from one run to the next.
    /// </summary>
    public interface IInstanceSave
    {
        int HandlerId { get; }
    }
}
