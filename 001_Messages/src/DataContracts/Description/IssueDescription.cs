/*
 * Issue description whose texts are stored per LCID, built by both serializers from the key, the
 * type and the value map. The indexer falls back step by step: first the requested LCID, then US
 * English (1033), then whichever entry the dictionary enumerates first. It returns null only when
 * IsNullOrEmpty holds for the map.
 */
using System.Collections.Generic;
using System.Linq;
using MessagePack;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Description.DescriptionValue;
using Newtonsoft.Json;
using Utilities.Common.Extensions;

namespace Messages.DataContracts.Description;

[MessagePackObject]
public sealed class IssueDescription : IssueDescriptionBase
{
    private const int lcidEnUs = 1033;

    [SerializationConstructor]
    [JsonConstructor]
    public IssueDescription(string key, IssueType issueType,
        IReadOnlyDictionary<int, DescriptionValue.DescriptionValue> values) : base(key, issueType)
    {
        Values = values;
    }

    [Key("values")]
    public IReadOnlyDictionary<int, DescriptionValue.DescriptionValue> Values { get; }

    [IgnoreMember]
    public override DescriptionBaseValue this[int lcid]
    {
        // Example: with entries for 1049 and 1031, a request for 1036 finds neither 1036 nor 1033
        // and returns the first enumerated entry. A request for 1033 skips the English step
        // because that lookup has already failed.
        get
        {
            DescriptionBaseValue result = null;
            if (!Values.IsNullOrEmpty())
                if (Values.TryGetValue(lcid, out var res))
                    result = res;
                else if (lcid != lcidEnUs && Values.TryGetValue(lcidEnUs, out var enIssueValue)) //if valueId is not found, then try to get EN issue
                    result = enIssueValue;
                else
                    result = Values.First().Value; // neither the required nor EN issue were found

            return result;
        }
    }
}
