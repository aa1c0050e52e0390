/*
 * Abstract issue metadata holding a key, an issue type and a level. MessagePack and JSON handle it
 * through the custom IssueMetadataFormatter and IssueMetadataConverter named on the class.
 */
using System.Diagnostics;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.Serialization;
using Newtonsoft.Json;

namespace Messages.DataContracts
{
    [MessagePackFormatter(typeof(IssueMetadataFormatter))]
    [JsonConverter(typeof(IssueMetadataConverter))]
    [MessagePackObject]
    [DebuggerDisplay("Key = {" + nameof(Key) + "}")]
    public abstract class IssueBaseMetadata
    {
        [SerializationConstructor]
        public IssueBaseMetadata(string key, IssueType issueType, IssueLevel level)
        {
            Key = key;
            IssueType = issueType;
            Level = level;
        }

        /// <summary>
        /// Sets only the type, leaving Key null and Level at its default value.
        /// </summary>
        protected IssueBaseMetadata(IssueType issueType)
        {
            IssueType = issueType;
        }

        [Key("key")]
        public string Key { get; }
        [Key("issueType")]
        public IssueType IssueType { get; }
        [Key("level")]
        public IssueLevel Level { get; }
    }
}
