/*
 * Holds one CVSS entry, the item type of PtOsvData.Cvss, with a version, a vector, a numeric score
 * and a severity level. MessagePack and Json.NET both build it through the four-argument
 * constructor, while the parameterless one leaves every value at its default.
 */
using AI.Domain.Issue;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Description.Common;

[MessagePackObject]
public sealed class ScaCvssData
{
    [SerializationConstructor]
    [JsonConstructor]
    public ScaCvssData(string version, string vector, float score, IssueLevel severity)
    {
        Version = version;
        Vector = vector;
        Score = score;
        Severity = severity;
    }

    public ScaCvssData()
    {
    }

    [Key("Version")]
    public string Version { get; set; }

    [Key("Vector")]
    public string Vector { get; set; }

    [Key("Score")]
    public float Score { get; set; }

    [Key("Severity")]
    [JsonProperty("Severity")]
    public IssueLevel Severity { get; set; }
}
