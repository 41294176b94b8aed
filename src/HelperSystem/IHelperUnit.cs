namespace HelperSystem
{
    /// <summary>
    /// Anything tied to one helper message: conditions, actions and message data.
    /// </summary>
    public interface IHelperUnit
    {
        HelperMessageType GetHelperMessageID();
    }
}
