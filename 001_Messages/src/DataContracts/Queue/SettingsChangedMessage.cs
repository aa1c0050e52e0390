using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    /// <summary>
    /// Only the settings id and a hash travel, not the settings themselves.
    /// </summary>
    [MessagePackObject]
    public sealed class SettingsChangedMessage : BroadcastMessage
    {
        public SettingsChangedMessage(Guid projectId, Guid settingsId, int settingsHashcode)
            : this(Guid.NewGuid(),
                   projectId,
                   settingsId,
                   settingsHashcode)
        { }

        /// <summary>
        /// Deserialization path; all three values are kept exactly as sent.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public SettingsChangedMessage(Guid id, Guid projectId, Guid settingsId, int settingsHashcode)
            : base(id)
        {
            ProjectId = projectId;
            SettingsId = settingsId;
            SettingsHashcode = settingsHashcode;
        }

        /// <summary>
        /// ID (Guid) of the project.
        /// </summary>
        [Key(1)]
        public Guid ProjectId { get; }

        /// <summary>
        /// ID (Guid) of the settings where changes was made.
        /// </summary>
        [Key(2)]
        public Guid SettingsId { get; }

        /// <summary>
        /// Settings hash code.
        /// </summary>
        [Key(3)]
        public int SettingsHashcode { get; }
    }
}
