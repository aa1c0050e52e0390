/*
 * Holds a record of an id, aliases, CWE numbers, CVSS entries, a summary and details. Collections
 * default to empty and strings to empty text, so an object built by either constructor has no
 * nulls except Id, which the parameterless constructor leaves null.
 */
using System.Collections.Generic;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Description.Common;

[MessagePackObject]
public sealed class PtOsvData
{
    [Key("Aliases")]
    public IReadOnlyCollection<string> Aliases { get; set; } = [];

    [Key("Cwes")]
    public IReadOnlyCollection<int> Cwes { get; set; } = [];

    [Key("Cvss")]
    public IReadOnlyCollection<ScaCvssData> Cvss { get; set; } = [];

    [Key("Summary")]
    public string Summary { get; set; } = string.Empty;

    [Key("Details")]
    [JsonProperty("Details")]
    public string Details { get; set; } = string.Empty;

    [SerializationConstructor]
    [JsonConstructor]
    public PtOsvData(string id)
    {
        Id = id;
    }

    public PtOsvData()
    {
    }

    [Key("Id")]
    public string Id { get; set; }
}
