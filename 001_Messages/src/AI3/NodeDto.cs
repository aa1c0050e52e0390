/*
 * Serializable node record that holds a node type, a scan-inclusion flag, a node path and a
 * physical path. NodeType and IncludeInScan can change after creation; both paths are fixed by the
 * constructor.
 */
using System.Diagnostics;
using MessagePack;
using Messages.DataContracts.VFS.Enums;
using Newtonsoft.Json;

namespace Messages.AI3;

[MessagePackObject]
[DebuggerDisplay("{NodeType}: \"{NodePath}\"")]
public class NodeDto
{
    /// <summary>
    /// MessagePack and Json.NET both build instances through this four-argument constructor, so
    /// deserialized nodes get IncludeInScan from the data.
    /// </summary>
    [JsonConstructor]
    [SerializationConstructor]
    public NodeDto(NodeType nodeType, bool includeInScan, string nodePath, string physicalPath)
    {
        NodeType = nodeType;
        IncludeInScan = includeInScan;
        NodePath = nodePath;
        PhysicalPath = physicalPath;
    }

    /// <summary>
    /// IncludeInScan is not set here, so it stays false until it is assigned.
    /// </summary>
    public NodeDto(NodeType nodeType, string nodePath, string physicalPath)
    {
        NodeType = nodeType;
        NodePath = nodePath;
        PhysicalPath = physicalPath;
    }

    [Key(0)]
    public NodeType NodeType { get; set; }

    [Key(1)]
    public bool IncludeInScan { get; set; }

    [Key(2)]
    public string NodePath { get; }

    [Key(3)]
    public string PhysicalPath { get; }
}
