/*
 * Serializable metadata for one rule: a key, issue type, level, title and description fixed at
 * construction under MessagePack keys 0 to 4.
 */
using MessagePack;
using Messages.DataContracts.Enums;
using AI.Domain.Issue;
using Messages.DataContracts.Description.Common;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public sealed class SastRuleMetadataDto
    {
        public SastRuleMetadataDto(string key, IssueType issueType, IssueLevel level, string title, string description)
        {
            Key = key;
            IssueType = issueType;
            Level = level;
            Title = title;
            Description = description;
        }

        [Key(0)]
        public string Key { get; }

        [Key(1)]
        public IssueType IssueType { get; }

        [Key(2)]
        public IssueLevel Level { get; }

        [Key(3)]
        public string Title { get; }

        [Key(4)]
        public string Description { get; }

        /// <summary>
        /// This and the three members below are optional settable extras filled after construction;
        /// they keep their default values when never assigned.
        /// </summary>
        [Key(5)]
        public string CveId { get; set; }

        [Key(6)]
        public string CweId { get; set; }

        [Key(7)]
        public string Nist { get; set; }

        [Key(8)]
        public CvssData Cvss { get; set; }
    }
}
