/*
 * Issue metadata that adds CWE, OWASP, PCI and nist identifiers as read-only strings to the base
 * key, type and level. All of them are supplied through the MessagePack serialization constructor.
 */
using AI.Domain.Issue;
using MessagePack;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Enums;

namespace Messages.DataContracts.Description;

[MessagePackObject]
public sealed class IssueMetadata : IssueBaseMetadata
{
    [SerializationConstructor]
    public IssueMetadata(string key, IssueType issueType, IssueLevel level, string cweId, string owaspId, string pciId, string nist)
        : base(key, issueType, level)
    {
        OwaspId = owaspId;
        CweId = cweId;
        PciId = pciId;
        Nist = nist;
    }

    [Key("cweId")]
    public string CweId { get; }

    [Key("owaspId")]
    public string OwaspId { get; }

    [Key("pciId")]
    public string PciId { get; }

    [Key("nist")]
    public string Nist { get; }
}
