namespace GALMEZA.Game.AI
{
    /// <summary>
    /// Ids of the animal behaviour states, in SmartAIBehaviour's priority order.
    /// </summary>
    public enum States
    {
        Idle,
        Patrol,
        Escape,
        Pursue,
        Attack,
        Evade,
        Tame,
        Die
    }
}
