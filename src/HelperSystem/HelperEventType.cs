namespace HelperSystem
{
    /// <summary>
    /// Game events reported to the helper's EventListener; a condition waits for its event.
    /// </summary>
    public enum HelperEventType
    {
        TutorialPhase1 = 0,
        TutorialPhase2 = 1,
        TutorialPhase3 = 2,
        TutorialPhase4 = 3
    }
}
