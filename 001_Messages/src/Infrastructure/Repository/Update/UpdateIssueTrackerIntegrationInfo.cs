/*
 * Pairs a settings id with an integer hash code as an immutable MessagePack array. Both values are
 * stored as given, and nothing here computes or checks the hash.
 */
using MessagePack;
using System;

namespace Messages.Infrastructure.Repository.Update
{
    [MessagePackObject]
    public sealed class UpdateIssueTrackerIntegrationInfo
    {
        [SerializationConstructor]
        public UpdateIssueTrackerIntegrationInfo(Guid settingsId, int settingsHashcode)
        {
            SettingsId = settingsId;
            SettingsHashcode = settingsHashcode;
        }

        [Key(0)]
        public Guid SettingsId { get; }

        [Key(1)]
        public int SettingsHashcode { get; }
    }
}
