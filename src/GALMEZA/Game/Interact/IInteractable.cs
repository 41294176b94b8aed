namespace GALMEZA.Game.Interact
{
    /// <summary>
    /// Something the player can use.
    /// </summary>
    public interface IInteractable
    {
        void Use();
    }
}
