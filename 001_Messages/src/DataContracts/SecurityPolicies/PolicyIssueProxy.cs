/*
 * Builds a mutable proxy of the policy-relevant fields of one issue, seen from a given scan
 * result. Create copies the common flags first. It then branches on the issue type to fill in
 * vulnerability or configuration details, and takes the vulnerable expression from static issues.
 * The entry-point and vulnerable-expression properties read through nested objects with null
 * propagation and create those objects on their first write.
 */
namespace Messages.DataContracts.SecurityPolicies;

using System;
using System.Collections.Generic;
using System.Linq;
using Extensions;
using AI.Domain.Descriptions;
using DataContracts.Enums;
using DataContracts.Issue;

public sealed class PolicyIssueProxy
{
    public IssueApprovalState ApprovalState { get; set; }
    
    public ScanMode SearchAlgorithm { get; set; }
    
    public bool IsNew { get; set; }
    
    public bool IsSecondOrder { get; set; }
    
    public bool IsSuspected { get; set; }
    
    public bool IsSuppressed { get; set; }
    
    public string VulnerabilityLevel { get; set; }
    
    public string VulnerabilityTitle { get; set; }
    
    public string Exploit { get; set; }
    
    public string VulnerableFunction { get; set; }
    
    public PolicyIssueCommonDataProxy CommonData { get; set; }
    
    /// <summary>
    /// The getter returns null when CommonData or its EntryPoint is missing, and the setter creates
    /// both first, so a write never fails on a null path.
    /// </summary>
    public string EntryPointFile
    {
        get => CommonData?.EntryPoint?.File;
        set
        {
            CheckNullAndCreateEntryPoint();
            
            CommonData.EntryPoint.File = value;
        }
    }
    
    public string EntryPointValue
    {
        get => CommonData?.EntryPoint?.Value;
        set
        {
            CheckNullAndCreateEntryPoint();
            
            CommonData.EntryPoint.Value = value;
        }
    }
    
    public TextSegment VulnerableExpression { get; set; }
    
    /// <summary>
    /// Reads null when VulnerableExpression is absent, and a write first creates an empty
    /// TextSegment to hold the value.
    /// </summary>
    public string VulnerableFile
    {
        get => VulnerableExpression?.File;
        set
        {
            CheckNullAndCreateVulnerableExpression();
            
            VulnerableExpression.File = value;
        }
    }
    
    public string VulnerableValue
    {
        get => VulnerableExpression?.Value;
        set
        {
            CheckNullAndCreateVulnerableExpression();
            
            VulnerableExpression.Value = value;
        }
    }

    public static PolicyIssueProxy Create(IssueBase issue, VulnerabilityDescription description, Guid scanResultId)
    {
        // Parameters starts as an empty list, so an issue that is not a vulnerability exposes an
        // empty sequence rather than null.
        PolicyIssueProxy r = new()
        {
            ApprovalState = issue.ApprovalState,
            IsNew = issue.IsNewInScanResultId == scanResultId,
            IsSuspected = issue.IsSuspected,
            IsSuppressed = issue.IsSuppressed,
            VulnerabilityLevel = issue.Level.ToString(),
            VulnerabilityTitle = issue.GetIssueTypeTitle(description),
            CommonData = new()
            {
                Exploit = new()
                {
                    Parameters = new List<string>()
                }
            }
        };
        
        // Only Vulnerability and Configuration get type-specific fields, and any other type keeps
        // null strings, false flags and the default scan mode.
        switch (issue.IssueType)
        {
            case IssueType.Vulnerability:
                IssueVulnerability vulnerability = (IssueVulnerability)issue;
                
                r.Exploit = vulnerability.Exploit?.Text ?? string.Empty;
                r.VulnerableFunction = vulnerability.Function;
                r.IsSecondOrder = vulnerability.IsSecondOrder;
                // A missing scan mode becomes the enum's default value, zero.
                r.SearchAlgorithm = vulnerability.ScanMode.GetValueOrDefault();
                
                // Replaces the empty list with a deferred projection of parameter values, which is
                // null when the exploit or its parameters are null.
                r.CommonData.Exploit.Parameters = vulnerability.Exploit?.Parameters?.Select(x => x.Value);
                
                // Shares the issue's own TextSegment, and the two setters below write File and
                // Value back onto it. When the entry point is null they create an empty
                // TextSegment instead, so CommonData.EntryPoint is set either way.
                r.CommonData.EntryPoint = vulnerability.EntryPoint;
                r.EntryPointFile  = vulnerability.EntryPoint?.File;
                r.EntryPointValue = vulnerability.EntryPoint?.Value;
                break;
            case IssueType.Configuration:
                IssueConfiguration configuration = (IssueConfiguration)issue;
                r.VulnerableFunction = configuration.Function;
                break;
        }

        // Runs after the switch for any static issue, whatever its issue type.
        if (issue is IssueStaticBase staticIssue)
        {
            r.VulnerableExpression = staticIssue.VulnerableExpression;
        }

        return r;
    }

    private void CheckNullAndCreateEntryPoint()
    {
        // CommonData can be null here when the proxy was built without Create or the property was
        // reassigned.
        CommonData ??= new PolicyIssueCommonDataProxy();
        
        CommonData.EntryPoint ??= new TextSegment();
    }
    
    private void CheckNullAndCreateVulnerableExpression()
    {
        VulnerableExpression ??= new TextSegment();
    }
}
