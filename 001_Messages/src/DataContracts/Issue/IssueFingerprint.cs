/*
 * Describes a component found by its signatures: name, version and the matched signature ids.
 * Serializers use the constructor that keeps IssueType and InternalId as read; the other one gives
 * a fresh InternalId.
 */
using System;
using System.Collections.Generic;
using AI.Common;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// A known component found in the code by its signatures.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueFingerprint : IssueStaticBase
    {
        [JsonConstructor]
        [SerializationConstructor]
        public IssueFingerprint(IssueType issueType, Guid internalId)
            : base(issueType, internalId) { }

        public IssueFingerprint()
            : base(IssueType.Fingerprint) { }

        [Key("componentName")] public string ComponentName { get; set; }

        [Key("componentVersion")] public string ComponentVersion { get; set; }

        /// <summary>
        /// The signatures that matched; each has its own description.
        /// </summary>
        [Key("fingerprintIds")] public IReadOnlyCollection<string> FingerprintIds { get; set; } = Array.Empty<string>();

        /// <summary>
        /// Extends the base hash with name, version and then each signature id in the order the
        /// collection yields them; a null collection adds nothing, the same as an empty one.
        /// </summary>
        protected override Utilities.Common.HashCodeComputer ComputeHash(Utilities.Common.HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(ComponentName).Add(ComponentVersion).Also(x =>
            {
                if (FingerprintIds != null)
                {
                    foreach (var id in FingerprintIds)
                        x.Add(id);
                }
            });
        }
    }
}
