/*
 * Describes a dependency-analysis finding: a component and version, advisory records and licenses,
 * plus an entry point and a stack trace of segments in the analysed code. The base supplies the
 * exit point (VulnerableExpression) and its fingerprint. ComputeHash then appends component name
 * and version, the entry point's location and the advisory ids. GetHashCode and Equals use the
 * entry point, component and advisory list as well, so two findings reaching the same component
 * through different entry points stay distinct.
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
    public sealed class IssueSca : IssueStaticBase
    {
        [JsonConstructor]
        [SerializationConstructor]
        public IssueSca(IssueType issueType, Guid internalId)
            : base(issueType, internalId) { }

        /// <summary>
        /// The parameterless form fixes the issue type to Sca, which Equals checks before casting.
        /// </summary>
        public IssueSca()
            : base(IssueType.Sca) { }

        [Key("componentName")] public string ComponentName { get; set; }

        [Key("componentVersion")] public string ComponentVersion { get; set; }

        [Key("PtOsvs")]
        public IReadOnlyCollection<PtOsvData> PtOsvs { get; set; } = Array.Empty<PtOsvData>();

        [Key("Licenses")]
        public IReadOnlyCollection<string> Licenses { get; set; } = Array.Empty<string>();

        [Key("entryPoint")] public TextSegment EntryPoint { get; set; }

        /// <summary>
        /// StackTrace and ScanMode take part in neither hashing nor equality.
        /// </summary>
        [Key("stackTrace")] public TextSegment[] StackTrace { get; set; }

        /// <summary>
        /// Nullable, yet it starts as Unknown rather than null.
        /// </summary>
        [Key("scanMode")]
        public ScanMode? ScanMode { get; set; } = Enums.ScanMode.Unknown;

        /// <inheritdoc />
        [IgnoreMember]
        [JsonIgnore]
        public override string PrimaryFile => VulnerableExpression?.File;

        public override string ToString()
        {
            return $"{base.ToString()} Entry :{(EntryPoint == null ? string.Empty : EntryPoint.File)}:{EntryPoint?.BeginLine}; Start from: {EntryPoint?.Value}";
        }

        protected override Utilities.Common.HashCodeComputer ComputeHash(Utilities.Common.HashCodeComputer computer)
        {
            return base.ComputeHash(computer)
                .Add(ComponentName)
                .Add(ComponentVersion)
                .Also(
                    x =>
                    {
                        if (EntryPoint != null)
                        {
                            // Path and text come first, then the four position numbers unless line
                            // numbers are ignored, mirroring how the base hashes the exit point.
                            var pathSep = x
                                .AddFilePath(EntryPoint.File)
                                .AddUnixLinesSeparator(EntryPoint.Value);

                            if (!IgnoreLineNumbersOnDiff)
                            {
                                pathSep
                                    .Add(EntryPoint.BeginColumn)
                                    .Add(EntryPoint.EndColumn)
                                    .Add(EntryPoint.BeginLine)
                                    .Add(EntryPoint.EndLine);
                            }
                        }

                        if (PtOsvs != null)
                        {
                            // Only advisory Ids are added, in collection order.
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
            a = a.Add(EntryPoint);
            a = a.AddText(ComponentVersion);
            a = a.AddText(ComponentName);
            a = a.AddEnumerable(PtOsvs);
            // nothing about Licenses here
            return (int)a;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is IssueSca && Equals((IssueBase)obj);
        }

        /// <inheritdoc />
        public override bool Equals(IssueBase other)
        {
            // The type tag is checked before the cast. The exit point is compared through its
            // getter, so a segment without a file counts as absent.
            return other != null &&
                other.IssueType == IssueType.Sca &&
                ((IssueSca)other).Let(o =>
                    base.Equals(other) &&
                    VulnerableExpression.SafeEquals(o.VulnerableExpression) &&
                    EntryPoint.SafeEquals(o.EntryPoint) &&
                    ComponentVersion.OrdinalEquals(o.ComponentVersion) &&
                    ComponentName.OrdinalEquals(o.ComponentName) &&
                    PtOsvs.SafeSequenceEqual(o.PtOsvs));
            // nothing about Licenses here
        }
    }
}
