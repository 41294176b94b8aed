namespace GameItems
{
    /// <summary>
    /// The equipment slot an item takes; None cannot be equipped.
    /// </summary>
    public enum EquipReference
    {
        None = 0,
        Weapon = 1,
        Supply = 2,
        Head = 3,
        Body = 4,
        Legs = 5,
        Feet = 6
    }
}
