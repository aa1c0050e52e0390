/*
 * Describes links between VFS nodes, identified by path, and the errors or issues tied to them
 * under a scan app type, plus batches of added nodes. Only NodeIssueLinkInfo and NodesAddedInfo
 * carry MessagePack attributes. NodeErrorLinkInfo has none and is a plain holder. NodesAddedInfo
 * leaves the node type open as TNode.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.VFS;
using AI.Domain.Issue;
using Messages.DataContracts.VFS.Enums;

namespace Messages.Infrascture.VFS
{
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

    [MessagePackObject]
    public sealed class NodeIssueLinkInfo
    {
        [SerializationConstructor]
        public NodeIssueLinkInfo(string nodePath, ScanAppType scanAppType, Guid issueId, string issueType, IssueLevel issueLevel)
        {
            NodePath = nodePath;
            ScanAppType = scanAppType;
            IssueId = issueId;
            IssueType = issueType;
            IssueLevel = issueLevel;
        }

        [Key(0)]
        public string NodePath { get; }

        [Key(1)]
        public ScanAppType ScanAppType { get; }

        [Key(2)]
        public Guid IssueId { get; }

        [Key(3)]
        public string IssueType { get; }

        [Key(4)]
        public IssueLevel IssueLevel { get; }
    }

    [MessagePackObject]
    public sealed class NodesAddedInfo<TNode>
    {
        [SerializationConstructor]
        public NodesAddedInfo(string nodePath, NodeAddType addType, IEnumerable<TNode> nodes)
        {
            NodePath = nodePath;
            AddType = addType;
            Nodes = nodes;
        }

        [Key(0)]
        public string NodePath { get; }

        [Key(1)]
        public NodeAddType AddType { get; }

        /// <summary>
        /// The sequence is stored as passed, so a lazy query runs only when it is enumerated, and
        /// runs again on each enumeration.
        /// </summary>
        [Key(2)]
        public IEnumerable<TNode> Nodes { get; }
    }
}
