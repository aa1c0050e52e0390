/*
 * Exposes a two-member set of message types, SaveGlobalSettings and GlobalSettings, typed as a
 * read-only collection.
 */
using System.Collections.Generic;

namespace Messages.Infrastructure.Enums
{
    public static class CriticalMessageTypes
    {
        public static IReadOnlyCollection<MessageType> Items = new HashSet<MessageType>
        {
            MessageType.SaveGlobalSettings,
            MessageType.GlobalSettings
        };
    }
}
