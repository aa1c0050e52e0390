/*
 * Stores a map from a string key to a collection of related file strings for one branch, carried
 * by both MessagePack and Json.NET. The short constructor mints the Id, while the serializers use
 * the full one.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Messages.Serialization.MessagePackFormatters.Common;
using Newtonsoft.Json;

namespace Messages.DataContracts
{
    [MessagePackObject(keyAsPropertyName: false)]
    public sealed class ScanRelatedFiles
    {
        /// <summary>
        /// Mints a fresh Id and delegates to the serialization constructor.
        /// </summary>
        public ScanRelatedFiles(
            Guid branchId,
            IReadOnlyDictionary<string, IReadOnlyCollection<string>> relatedFiles)
            : this(Guid.NewGuid(), branchId, relatedFiles)
        {
        }

        /// <summary>
        /// ProjectId is not a parameter here, so it stays Guid.Empty until it is assigned through
        /// its setter.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public ScanRelatedFiles(
            Guid id,
            Guid branchId,
            IReadOnlyDictionary<string, IReadOnlyCollection<string>> relatedFilesSet)
        {
            Id = id;
            BranchId = branchId;
            RelatedFilesSet = relatedFilesSet;
        }

        [Key("id")]
        public Guid Id { get; }
        
        [Key("projectId")]
        public Guid ProjectId { get; set; }

        [Key("branchId")]
        public Guid BranchId { get; set; }

        /// <summary>
        /// MessagePack uses RelatedFilesSetFormatter for this member and passes
        /// StringComparison.OrdinalIgnoreCase to that formatter's constructor.
        /// </summary>
        [Key("relatedFilesSet")]
        [MessagePackFormatter(typeof(RelatedFilesSetFormatter), StringComparison.OrdinalIgnoreCase)]
        public IReadOnlyDictionary<string, IReadOnlyCollection<string>> RelatedFilesSet { get; }
    }
}
