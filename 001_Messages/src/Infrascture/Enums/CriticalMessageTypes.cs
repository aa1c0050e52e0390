/*
 * Lists the Scan and Autocheck message types in a HashSet exposed as a read-only collection.
 */
using System.Collections.Generic;

namespace Messages.Infrascture.Enums
{
    public static class CriticalMessageTypes
    {
        public static IReadOnlyCollection<MessageType> Items = new HashSet<MessageType>
        {
            MessageType.Scan,
            MessageType.Autocheck,
        };
    }
}
