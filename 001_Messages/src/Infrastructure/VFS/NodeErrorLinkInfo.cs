/*
 * Immutable holder tying a node path and scan application type to one error id, all three fixed by
 * the constructor.
 */
using Messages.DataContracts.Enums;
using System;
namespace Messages.Infrastructure.VFS;

public sealed class NodeErrorLinkInfo
{
    public NodeErrorLinkInfo(string nodePath, ScanAppType scanAppType, Guid errorId)
    {
        NodePath = nodePath;
        ScanAppType = scanAppType;
        ErrorId = errorId;
    }

    public string NodePath { get; }
    public ScanAppType ScanAppType { get; }
    public Guid ErrorId { get; }
}
