/*
 * Maps a helper message to the follow-up messages tied to it, using a fixed table built when the
 * class loads. GetLinkedMessages returns the stored list for the first entry whose MessageType
 * matches, or null when the message has no entry.
 */
using HelperSystem;
using System.Collections.Generic;

namespace HelperSystem.Containers
{
    // we will directly linked a messages to be shown together
    public static class HelperLinkedMessages
    {
        /// <summary>
        /// One table row: a trigger message and the messages linked to it.
        /// </summary>
        internal class LinkedMessage
        {
            public HelperMessageType MessageType;

            public List<HelperMessageType> LinkedMessages;
        }

        /// <summary>
        /// Each workbench-placed message links to exactly one inventory-open message; for example,
        /// WorkbenchSmithyPlaced yields a list holding only InventoryOpenWeapons.
        /// </summary>
        static List<LinkedMessage> _messages = new List<LinkedMessage>()
        { 
            new LinkedMessage()
            {
                MessageType = HelperMessageType.WorkbenchEatPlaced,
                LinkedMessages = new List<HelperMessageType>() 
                {
                    HelperMessageType.InventoryOpenEat
                }
            },
            new LinkedMessage()
            {
                MessageType = HelperMessageType.WorkbenchSmithyPlaced,
                LinkedMessages = new List<HelperMessageType>()
                {
                    HelperMessageType.InventoryOpenWeapons
                }
            },
            new LinkedMessage()
            {
                MessageType = HelperMessageType.WorkbenchWoodPlaced,
                LinkedMessages = new List<HelperMessageType>()
                {
                    HelperMessageType.InventoryOpenConstructions
                }
            }
        };

        public static List<HelperMessageType> GetLinkedMessages(HelperMessageType message)
        {
            var linkedMessage = _messages.Find(msg => msg.MessageType == message);
            if (linkedMessage != null)
                return linkedMessage.LinkedMessages;
            return null;
        }
    }
}
