/*
 * Carries the user-editable state of one issue (favorite flag, approval state and exploit),
 * together with both its internal Guid and its string id. It is serialized as MessagePack and as
 * JSON. In JSON every public property is included and the approval state is written by name.
 */
using System;
using AI.Domain.Issue;
using Messages.DataContracts.Enums;
using MessagePack;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.Issue
{
    [JsonObject(MemberSerialization.OptOut)]
    [MessagePackObject]
    public sealed class IssueUpdateData
    {

        [Key("id")]
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [Key("isFavorite")]
        [JsonProperty("isFavorite")]
        public bool IsFavorite { get; set; }

        [Key("approvalState")]
        [JsonProperty("approvalState")]
        [JsonConverter(typeof(StringEnumConverter))]
        public IssueApprovalState ApprovalState { get; set; }

        [Key("exploitUrl")]
        [JsonProperty("exploitUrl")]
        public string ExploitUrl { get; set; }

        [Key("exploit")]
        [JsonProperty("exploit")]
        public string Exploit { get; set; }

        [Key("hash")]
        [JsonProperty("hash")]
        public string Hash { get; set; }

        [JsonConstructor]
        [SerializationConstructor]
        public IssueUpdateData(bool isFavorite, IssueApprovalState approvalState, string exploitUrl, string exploit, Guid id, string hash)
        {
            IsFavorite = isFavorite;
            ApprovalState = approvalState;
            ExploitUrl = exploitUrl;
            Exploit = exploit;
            Id = id;
            Hash = hash;
        }

        /// <summary>
        /// Copies InternalId into Id and the issue's string Id into Hash.
        /// </summary>
        public IssueUpdateData(IssueBase issue)
        {
            IsFavorite = issue.IsFavorite;
            ApprovalState = issue.ApprovalState;
            Id = issue.InternalId;
            Hash = issue.Id;

            // Exploit fields are filled only for vulnerability issues, and stay null when that
            // issue has no exploit.
            if (issue is IssueVulnerability v)
            {
                ExploitUrl = v.Exploit?.Url;
                Exploit = v.Exploit?.Text;
            }
        }

        /// <summary>
        /// Leaves every property at its default.
        /// </summary>
        public IssueUpdateData()
        {
        }
    }
}
