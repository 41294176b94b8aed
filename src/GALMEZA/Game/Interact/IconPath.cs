namespace GALMEZA.Game.Interact
{
    /// <summary>
    /// Interaction icons; each name is the path of its material under Resources/Icons.
    /// </summary>
    public enum IconPath
    {
        TakeIcon,
        WorkbenchIcon,
        Plant,
        XMass,
        CollarIcon,
        FeedIcon,
        SleepIcon,
        BoatIcon
    }
}
