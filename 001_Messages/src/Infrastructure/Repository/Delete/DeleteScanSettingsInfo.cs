/*
 * Identifies a scan settings record and its project by id. One constructor serves both Json.NET
 * and MessagePack, with keys 0 and 1.
 */
using MessagePack;
using Newtonsoft.Json;
using System;

namespace Messages.Infrastructure.Repository.Delete
{
    [MessagePackObject]
    public sealed class DeleteScanSettingsInfo
    {
        [JsonConstructor]
        [SerializationConstructor]
        public DeleteScanSettingsInfo(Guid scanSettingsId, Guid projectId)
        {
            ScanSettingsId = scanSettingsId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid ScanSettingsId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }
}
