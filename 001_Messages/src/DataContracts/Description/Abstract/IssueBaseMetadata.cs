/*
 * Base for issue metadata, identified by key, issue type and level, with a custom MessagePack
 * formatter and JSON converter declared on the type. Key has no setter, so only the three-argument
 * constructor can give it a value. The type-only constructor leaves Key null and Level at its
 * default.
 */
using System.Diagnostics;
using AI.Domain.Issue;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.Serialization.JsonConverters;
using Messages.Serialization.MessagePackFormatters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.Description.Abstract;

[DebuggerDisplay("Key = {Key}")]
[MessagePackObject]
[MessagePackFormatter(typeof(IssueMetadataFormatter))]
[JsonConverter(typeof(IssueMetadataConverter))]
public abstract class IssueBaseMetadata
{
    [SerializationConstructor]
    protected IssueBaseMetadata(string key, IssueType issueType, IssueLevel level)
    {
        Key = key;
        IssueType = issueType;
        Level = level;
    }

    protected IssueBaseMetadata(IssueType issueType)
    {
        IssueType = issueType;
    }

    [Key("key")]
    public string Key { get; }

    [Key("issueType")]
    [JsonConverter(typeof(StringEnumConverter))]
    public IssueType IssueType { get; set; }

    [Key("level")]
    [JsonConverter(typeof(StringEnumConverter))]
    public IssueLevel Level { get; set; }
}
