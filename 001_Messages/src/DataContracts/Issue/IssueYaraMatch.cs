/*
 * Adds the matched rule's name to the static issue data and folds it into the hash after the base
 * class's own fields, so matches of different rules hash apart.
 */
using System;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// A file that matched a yara rule.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueYaraMatch : IssueStaticBase
    {
        [JsonConstructor]
        [SerializationConstructor]
        public IssueYaraMatch(IssueType issueType, Guid internalId)
            : base(issueType, internalId) { }

        /// <summary>
        /// The parameterless form fixes the kind as YaraMatch; the other form takes it from the
        /// data being read.
        /// </summary>
        public IssueYaraMatch()
            : base(IssueType.YaraMatch) { }

        [Key("ruleName")] public string RuleName { get; set; }

        protected override Utilities.Common.HashCodeComputer ComputeHash(Utilities.Common.HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(RuleName);
        }
    }
}
