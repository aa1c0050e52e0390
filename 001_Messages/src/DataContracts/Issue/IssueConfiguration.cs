/*
 * Describes a configuration finding: the setting's function, its current value and the recommended
 * one. Serializers use the constructor that keeps IssueType and InternalId as read; the other one
 * gives a fresh InternalId.
 */
using System;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// A configuration setting whose value is unsafe, with the value it should have.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueConfiguration : IssueStaticBase
    {
        [JsonConstructor]
        [SerializationConstructor]
        public IssueConfiguration(IssueType issueType, Guid internalId)
            : base(issueType, internalId) { }

        public IssueConfiguration()
            : base(IssueType.Configuration) { }

        [Key("function")] public string Function { get; set; }

        [Key("existingValue")] public string ExistingValue { get; set; }

        [Key("recommendedValue")] public string RecommendedValue { get; set; }

        /// <summary>
        /// Function and ExistingValue join the base hash but RecommendedValue does not, so findings
        /// differing only in the recommendation get the same Id.
        /// </summary>
        protected override Utilities.Common.HashCodeComputer ComputeHash(Utilities.Common.HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(Function).Add(ExistingValue);
        }
    }
}
