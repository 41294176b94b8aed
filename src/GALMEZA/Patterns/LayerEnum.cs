namespace GALMEZA.Patterns
{
    /// <summary>
    /// Named physics layers; 29 holds what the player can interact with (chests, farms, tameable animals).
    /// </summary>
    public enum LayerEnum
    {
        Default = 0,
        GameInteractable = 29
    }
}
