/*
 * Base class for helper conditions: a subclass sets _messageType and answers IsAvailable, and
 * GetHelperMessageID reports which message the condition belongs to.
 */
using HelperSystem.Data;

namespace HelperSystem
{
    public abstract class AbstractHelperCondition : IHelperUnit
    {
        protected HelperMessageType _messageType;

        public HelperMessageType GetHelperMessageID()
        {
            return _messageType;
        }

        public abstract bool IsAvailable();
    }
}
