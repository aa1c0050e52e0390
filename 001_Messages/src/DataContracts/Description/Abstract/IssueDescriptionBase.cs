/*
 * Base for issue descriptions looked up per language id through the indexer, with custom
 * MessagePack and JSON handling declared on the type. Static helpers build lookup keys of the form
 * "<IssueType>-<id>" and strip that prefix off again. GetKeys returns one key per fingerprint id
 * or OSV entry for fingerprint and SCA issues, the rule name for YARA matches, and the issue's
 * Type otherwise.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;
using Messages.Serialization.JsonConverters;
using Messages.Serialization.MessagePackFormatters;
using Newtonsoft.Json;

namespace Messages.DataContracts.Description.Abstract;

[DebuggerDisplay("Key={Key}, IssueType={IssueType}")]
[MessagePackObject]
[MessagePackFormatter(typeof(IssueDescriptionFormatter))]
[JsonConverter(typeof(IssueDescriptionConverter))]
public abstract class IssueDescriptionBase : ILocalizedIssueDescription
{
    protected IssueDescriptionBase(string key, IssueType issueType)
    {
        Key = key;
        IssueType = issueType;
    }

    [Key("key")]
    public string Key { get; }

    [Key("issueType")]
    public IssueType IssueType { get; set; }

    [IgnoreMember]
    public abstract DescriptionBaseValue this[int lcid] { get; }

    /// <summary>
    /// The switch takes the first case that matches, so an issue matching several patterns gets the
    /// keys of the earlier case.
    /// </summary>
    public static string[] GetKeys(IssueBase issue)
    {
        switch (issue)
        {
            case IssueFingerprint fp:
                return fp.FingerprintIds.Select(x => GetKey(fp.IssueType, x)).ToArray();
            case IssueFingerprintSca sfp:
                return sfp.PtOsvs.Select(x => GetKey(sfp.IssueType, x.Id)).ToArray();
            case IssueSca sca:
                return sca.PtOsvs.Select(x => GetKey(sca.IssueType, x.Id)).ToArray();
            case IssueYaraMatch yaraMatchIssue:
                return [GetKey(issue.IssueType, yaraMatchIssue.RuleName)];
            default:
                return [GetKey(issue.IssueType, issue.Type)];
        }
    }

    public static string GetKey(IssueType issueType, string issueKey)
    {
        // The enum is formatted by name, so GetKey(IssueType.Vulnerability, "X1") gives
        // "Vulnerability-X1".
        return issueType + "-" + issueKey;
    }

    public static string GetKey(IssueTypeKey issueTypeKey)
    {
        return GetKey(issueTypeKey.Type, issueTypeKey.Value);
    }

    /// <summary>
    /// Removes everything up to and including the first '-', so "Vulnerability-X1" gives "X1" and
    /// "A-B-C" gives "B-C". A key with no '-', or one starting with '-', comes back unchanged.
    /// </summary>
    public static string GetIssueKey(string issueKey)
    {
        var index = issueKey.IndexOf('-');
        if (index > 0)
            return issueKey.Remove(0, index + 1);

        return issueKey;
    }
}
