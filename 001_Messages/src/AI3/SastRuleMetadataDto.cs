using AI.Domain.Issue;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Description.Common;

namespace Messages.AI3
{
    /// <summary>
    /// Sast rule metadata DTO class.
    /// </summary>
    [MessagePackObject]
    public sealed class SastRuleMetadataDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SastRuleMetadataDto"/> class.
        /// </summary>
        /// <param name="key"> Issue unique key. </param>
        /// <param name="issueType"> Issue <see cref="IssueType"/> type. </param>
        /// <param name="level"> <see cref="IssueLevel"/>. </param>
        /// <param name="title"> Issue title. </param>
        /// <param name="description"> Issue description. </param>
        public SastRuleMetadataDto(string key, IssueType issueType, IssueLevel level, string title, string description)
        {
            // Only these five values arrive through the constructor and they hold MessagePack keys
            // 0 to 4. CveId, CweId, Nist and Cvss use keys 5 to 8 and are set through their
            // setters after construction. Renumbering any key stops data already written from
            // being read back into the right property.
            Key = key;
            IssueType = issueType;
            Level = level;
            Title = title;
            Description = description;
        }

        /// <summary>
        /// Gets a string containing a unique key for the rule.
        /// </summary>
        [Key(0)]
        public string Key { get; }

        /// <summary>
        /// Gets or sets the CVE identifier of the issue.
        /// </summary>
        [Key(5)]
        public string CveId { get; set; }

        /// <summary>
        /// Gets or sets the key of issues CWE type.
        /// </summary>
        [Key(6)]
        public string CweId { get; set; }

        /// <summary>
        /// Gets or sets the NIST reference of the issue.
        /// </summary>
        [Key(7)]
        public string Nist { get; set; }

        /// <summary>
        /// Gets or sets the CVSS data of the issue.
        /// </summary>
        [Key(8)]
        public CvssData Cvss { get; set; }

        /// <summary>
        /// Gets the enum containing the information about the issue type.
        /// </summary>
        [Key(1)]
        public IssueType IssueType { get; }

        /// <summary>
        /// Gets the enum containing the information about the issue level. 
        /// That is basically its type and severity.
        /// </summary>
        [Key(2)]
        public IssueLevel Level { get; }

        /// <summary>
        /// Gets the property that contains user-defined rule title.
        /// </summary>
        [Key(3)]
        public string Title { get; }

        /// <summary>
        /// Gets the property that contains description for the rule.
        /// </summary>
        [Key(4)]
        public string Description { get; }
    }
}
