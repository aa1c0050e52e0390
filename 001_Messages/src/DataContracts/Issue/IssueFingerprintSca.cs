/*
 * Describes a software-composition finding tied to a component name and version, carrying its
 * advisory records and licenses. It reuses the static-issue base for location and change tracking.
 * ComputeHash feeds name, version and advisory ids into the base fingerprint. GetHashCode and
 * Equals compare the same fields, so two instances with matching base data, component and advisory
 * list count as one issue.
 */
using System;
using System.Collections.Generic;
using AI.Common;
using AI.Domain.Issue;
using MessagePack;
using Messages.DataContracts.Description.Common;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Issue
{
    [MessagePackObject]
    public sealed class IssueFingerprintSca : IssueStaticBase
    {
        [JsonConstructor]
        [SerializationConstructor]
        public IssueFingerprintSca(IssueType issueType, Guid internalId)
            : base(issueType, internalId) { }

        /// <summary>
        /// The parameterless form fixes the issue type to FingerprintSca, which Equals later checks
        /// before casting.
        /// </summary>
        public IssueFingerprintSca()
            : base(IssueType.FingerprintSca) { }

        [Key("componentName")] public string ComponentName { get; set; }

        [Key("componentVersion")] public string ComponentVersion { get; set; }

        /// <summary>
        /// Starts as an empty array, but the setter accepts null, so the hashing code below guards
        /// for it.
        /// </summary>
        [Key("PtOsvs")]
        public IReadOnlyCollection<PtOsvData> PtOsvs { get; set; } = Array.Empty<PtOsvData>();

        /// <summary>
        /// Left null unless set, unlike the empty default of PtOsvs.
        /// </summary>
        [Key("Licenses")]
        public IReadOnlyCollection<string> Licenses { get; set; }

        /// <inheritdoc />
        [IgnoreMember]
        [JsonIgnore]
        public override string PrimaryFile => RelativeFilePath;

        protected override Utilities.Common.HashCodeComputer ComputeHash(Utilities.Common.HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(ComponentName).Add(ComponentVersion).Also(x =>
            {
                if (PtOsvs != null)
                {
                    // Only each advisory's Id enters the fingerprint, in collection order, so
                    // reordering the same advisories changes the result.
                    foreach (var d in PtOsvs)
                    {
                        x.Add(d.Id);
                    }
                }

                // nothing about Licenses here
            });
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            var a = new HashCode(base.GetHashCode());
            a = a.AddText(ComponentVersion);
            a = a.AddText(ComponentName);
            a = a.AddEnumerable(PtOsvs);
            // nothing about Licenses here
            return (int)a;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is IssueFingerprintSca && Equals((IssueBase)obj);
        }

        /// <inheritdoc />
        public override bool Equals(IssueBase other)
        {
            // The issue type tag is checked before the cast. Advisory lists must match element by
            // element in the same order.
            return other != null &&
                other.IssueType == IssueType.FingerprintSca &&
                ((IssueFingerprintSca)other).Let(o =>
                    base.Equals(other) &&
                    ComponentVersion.OrdinalEquals(o.ComponentVersion) &&
                    ComponentName.OrdinalEquals(o.ComponentName) &&
                    PtOsvs.SafeSequenceEqual(o.PtOsvs));
            // nothing about Licenses here
        }
    }
}
