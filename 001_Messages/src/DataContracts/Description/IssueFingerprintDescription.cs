/*
 * Fingerprint issue description holding FingerprintDescriptionValue texts per LCID. The indexer
 * returns the entry for the requested LCID, and otherwise the first value the dictionary
 * enumerates, with no English step.
 */
using System.Collections.Generic;
using System.Linq;
using MessagePack;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Description.DescriptionValue;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;

namespace Messages.DataContracts.Description;

[MessagePackObject]
public sealed class IssueFingerprintDescription : IssueDescriptionBase
{
    [SerializationConstructor]
    [JsonConstructor]
    public IssueFingerprintDescription(string key, IssueType issueType,
        IReadOnlyDictionary<int, FingerprintDescriptionValue> values) : base(key, issueType)
    {
        Values = values;
    }

    [Key("values")]
    public IReadOnlyDictionary<int, FingerprintDescriptionValue> Values { get; }

    [IgnoreMember]
    public override DescriptionBaseValue this[int lcid]
    {
        get
        {
            if (Values is { } value)
            {
                if (value.TryGetValue(lcid, out var fingerprintValue))
                    return fingerprintValue;

                // On an empty map FirstOrDefault yields null, the same result as a null map.
                return Values.Values.FirstOrDefault();
            }

            return null;
        }
    }
}
