/*
 * Holds a pattern-rule finding: the rule that fired, its recommendation and description, the
 * matched code segment and the captured metavariables. Every setter stores into its backing field
 * and passes the new value to TrackChange. ComputeHash extends the base fingerprint with the match
 * location and each metavariable, and leaves out positions when IgnoreLineNumbersOnDiff is set.
 * GetHashCode mixes the same two members into the base hash.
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
    public class IssuePygrep : IssueBase
    {
        /// <summary>
        /// Read through VulnerableExpression, whose getter filters out segments without a file.
        /// </summary>
        private TextSegment _vulnerableExpression;
        private MetaVar[] _metaVars;
        private string _targetRule;
        private string _recommendation;
        private string _description;

        [JsonConstructor]
        [SerializationConstructor]
        public IssuePygrep(IssueType issueType, Guid internalId)
            : base(issueType, internalId) { }

        /// <summary>
        /// The parameterless form fixes the issue type to Pygrep.
        /// </summary>
        public IssuePygrep()
            : base(IssueType.Pygrep) { }


        [Key("targetRule")]
        public string TargetRule
        {
            get => _targetRule;
            set => TrackChange(_targetRule = value);
        }

        [Key("recommendation")]
        public string Recommendation
        {
            get => _recommendation;
            set => TrackChange(_recommendation = value);
        }

        [Key("description")]
        public string Description
        {
            get => _description;
            set => TrackChange(_description = value);
        }

        [Key("vulnerableExpression")]
        public TextSegment VulnerableExpression
        {
            // A stored segment whose File is null reads back as null, so it neither supplies
            // PrimaryFile nor enters either hash.
            get => _vulnerableExpression.IfNotNull(o => o.File != null ? o : null);
            set => TrackChange(_vulnerableExpression = value);
        }

        [Key("metaVars")]
        public MetaVar[] MetaVars
        {
            get => _metaVars;
            set => TrackChange(_metaVars = value);
        }

        [IgnoreMember]
        [JsonIgnore]
        public override string PrimaryFile => VulnerableExpression?.File;

        protected override Utilities.Common.HashCodeComputer ComputeHash(Utilities.Common.HashCodeComputer computer)
        {
            var hashCodeComputer = base.ComputeHash(computer);

            hashCodeComputer
                .AlsoIfNotNull(VulnerableExpression, (x, i) =>
                {
                    x
                        .AddFilePath(i.File)
                        .AddUnixLinesSeparator(i.Value);

                    // With line numbers ignored, the same code moved to other lines keeps the same
                    // fingerprint, because only path and text are added.
                    if (!IgnoreLineNumbersOnDiff)
                    {
                        x
                            .Add(i.BeginColumn)
                            .Add(i.EndColumn)
                            .Add(i.BeginLine)
                            .Add(i.EndLine);
                    }
                }
                )
                .AlsoIfNotNull(MetaVars, (x, mVars) =>
                {
                    // Metavariables are added in array order, value before name, so reordering
                    // them changes the fingerprint.
                    foreach (var i in mVars)
                    {
                        x
                            .AddUnixLinesSeparator(i.Value)
                            .Add(i.Name);

                        if (!IgnoreLineNumbersOnDiff)
                        {
                            x
                                .Add(i.BeginColumn)
                                .Add(i.EndColumn)
                                .Add(i.BeginLine)
                                .Add(i.EndLine);
                        }
                    }
                });

            return hashCodeComputer;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            var a = new HashCode(base.GetHashCode());
            // Uses the filtered getter, so it sees the same segment that ComputeHash sees.
            a = a.Add(VulnerableExpression);
            a = a.Add(MetaVars);
            return (int)a;
        }
    }
}
