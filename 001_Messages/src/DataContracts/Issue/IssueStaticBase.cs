/*
 * Common base for statically located findings: it keeps the exit-point segment, a
 * best-place-to-fix hint, the vulnerable code text and a relative file path. Tracked setters
 * report each change through TrackChange. ComputeHash adds the exit point's path, text and, unless
 * IgnoreLineNumbersOnDiff is set, its four positions to the base fingerprint. GetHashCode mixes in
 * the same segment, and subclasses call both and append their own fields.
 */
using System;
using AI.Common;
using AI.Domain.Issue;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Issue
{

    [MessagePackObject]
    public abstract class IssueStaticBase : IssueBase
    {
        /// <summary>
        /// Protected so subclasses can reach the raw value; the property getter is what filters it.
        /// </summary>
        protected TextSegment _vulnerableExpression;
        private BestPlaceToFixData _bestPlaceToFix;
        private string _vulnerableCode;

        [JsonConstructor]
        protected IssueStaticBase(IssueType issueType, Guid internalId)
            : base(issueType, internalId) { }

        protected IssueStaticBase(IssueType issueType)
            : base(issueType) { }

        [Key("vulnerableExpression")]
        public TextSegment VulnerableExpression
        {
            // Yields null when the stored segment has no file.
            get => _vulnerableExpression.IfNotNull(o => o.File != null ? o : null);
            set => TrackChange(_vulnerableExpression = value);
        }

        [Key("bestPlaceToFix")]
        public BestPlaceToFixData BestPlaceToFix
        {
            get => _bestPlaceToFix;
            set => TrackChange(_bestPlaceToFix = value);
        }

        [IgnoreMember]
        [JsonIgnore]
        public override string PrimaryFile => RelativeFilePath ?? VulnerableExpression?.File;

        [Key("relativeFilePath")]
        public string RelativeFilePath { get; set; }

        [Key("vulnerableCode")]
        public string VulnerableCode
        {
            get => _vulnerableCode;
            set => TrackChange(_vulnerableCode = value);
        }

        public override string ToString()
        {
            return $"{base.ToString()} Exit point: {(VulnerableExpression == null ? string.Empty : VulnerableExpression.File)}:{VulnerableExpression?.BeginLine}; Vulnerable code:{VulnerableExpression?.Value}";
        }

        /// <summary>
        /// BestPlaceToFix, VulnerableCode and RelativeFilePath do not enter the fingerprint.
        /// </summary>
        protected override Utilities.Common.HashCodeComputer ComputeHash(Utilities.Common.HashCodeComputer computer)
        {
            return base.ComputeHash(computer)
                .AlsoIfNotNull(VulnerableExpression, (x, i) =>
                {
                    x
                        .AddFilePath(i.File)
                        .AddUnixLinesSeparator(i.Value);

                    if (!IgnoreLineNumbersOnDiff)
                    {
                        x
                            .Add(i.BeginColumn)
                            .Add(i.EndColumn)
                            .Add(i.BeginLine)
                            .Add(i.EndLine);
                    }
                }
                );
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            var a = new HashCode(base.GetHashCode());
            a = a.Add(VulnerableExpression);
            return (int)a;
        }
    }
}
