/*
 * Metadata for a fingerprint issue: a component name, CVE and CWE ids, and two CVSS blocks on top
 * of the base key and level. The base always receives IssueType.Fingerprint, whatever issueType is
 * passed, so a new instance reports Fingerprint until the settable IssueType is changed.
 */
using AI.Domain.Issue;
using MessagePack;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Description.Common;
using Messages.DataContracts.Enums;
using System.Diagnostics;

namespace Messages.DataContracts.Description;

[DebuggerDisplay("ComponentName = {ComponentName}, Key = {Key}")]
[MessagePackObject]
public sealed class IssueFingerprintMetadata : IssueBaseMetadata
{
    [SerializationConstructor]
    public IssueFingerprintMetadata(string key, IssueType issueType, IssueLevel level, string componentName,
        string cveId, string cweId, CvssData cvss2, CvssData cvss3) : base(key, IssueType.Fingerprint, level)
    {
        ComponentName = componentName;
        CveId = cveId;
        CweId = cweId;
        Cvss2 = cvss2;
        Cvss3 = cvss3;
    }

    [Key("componentName")]
    public string ComponentName { get; }

    [Key("cveId")]
    public string CveId { get; }

    [Key("cweId")]
    public string CweId { get; }

    [Key("cvss2")]
    public CvssData Cvss2 { get; }

    [Key("cvss3")]
    public CvssData Cvss3 { get; }
}
