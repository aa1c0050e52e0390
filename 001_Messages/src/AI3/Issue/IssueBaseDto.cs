using MessagePack;
using Messages.AI3.Serialization;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;

namespace Messages.AI3.Issue
{
    /// <summary>
    /// A finding as a scanner core reports it. IssueType ("IssueType" in MessagePack, "Class" in
    /// JSON) picks the concrete class when the finding is read.
    /// </summary>
    [MessagePackObject]
    [MessagePackFormatter(typeof(IssueBaseDtoFormatter))]
    [JsonConverter(typeof(IssueBaseDtoConverter))]
    public abstract class IssueBaseDto
    {
        protected IssueBaseDto(IssueType issueType)
        {
            IssueType = issueType;
        }

        [Key("IssueType")]
        [JsonProperty("Class")]
        public IssueType IssueType { get; set; }
    }
}
