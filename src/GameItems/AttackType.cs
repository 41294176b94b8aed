namespace GameItems
{
    /// <summary>
    /// How a weapon attacks; the number is the animator's "AttackState".
    /// </summary>
    public enum AttackType
    {
        ShootOneHand = 0,
        Bow = 1,
        Bucket = 2,
        Melee = 3,
        Spear = 4
    }
}
