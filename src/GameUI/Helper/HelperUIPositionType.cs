namespace GameUI.Helper
{
    /// <summary>
    /// Where on screen the helper message box is placed.
    /// </summary>
    public enum HelperUIPositionType
    {
        Top = 0,
        Center = 1,
        Bottom = 2
    }
}
