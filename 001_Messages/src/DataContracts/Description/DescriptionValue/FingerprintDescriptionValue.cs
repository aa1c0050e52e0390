/*
 * Localized description of a fingerprint issue. It adds a link, a solution text and a solution
 * link to the base header and description, all read-only and supplied through the MessagePack
 * serialization constructor.
 */
using MessagePack;
using Messages.DataContracts.Description.Abstract;

namespace Messages.DataContracts.Description.DescriptionValue;

[MessagePackObject]
public sealed class FingerprintDescriptionValue : DescriptionBaseValue
{
    [SerializationConstructor]
    public FingerprintDescriptionValue(string header, string description, string link, string solution,
        string solutionLink)
        : base(header, description)
    {
        Link = link;
        Solution = solution;
        SolutionLink = solutionLink;
    }

    [Key("link")]
    public string Link { get; }

    [Key("solution")]
    public string Solution { get; }

    [Key("solutionLink")]
    public string SolutionLink { get; }
}
