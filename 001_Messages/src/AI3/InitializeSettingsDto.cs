/*
 * Generic MessagePack message that bundles scan parameters of a type derived from
 * ScanParametersBase with a root node, a node collection and two flags. The node type is left
 * open, so one message shape serves any node representation.
 */
using System.Collections.Generic;
using MessagePack;
using Messages.AI3.ScanParameters;

namespace Messages.AI3;

[MessagePackObject]
public sealed class InitializeSettingsDto<T, TNode> where T : ScanParametersBase
{
    /// <summary>
    /// The constructor parameters are in a different order from the keys, but MessagePack matches
    /// constructor parameters to members by name, so this order does not change the wire layout.
    /// </summary>
    [SerializationConstructor]
    public InitializeSettingsDto(T parameters, TNode root, IReadOnlyCollection<TNode> nodes, bool afterCrash, bool isIncrementalScan)
    {
        Parameters = parameters;
        AfterCrash = afterCrash;
        IsIncrementalScan = isIncrementalScan;
        Root = root;
        Nodes = nodes;
    }

    [Key(0)]
    public T Parameters { get; }

    [Key(1)]
    public TNode Root { get; }

    [Key(2)]
    public IReadOnlyCollection<TNode> Nodes { get; }

    [Key(3)]
    public bool AfterCrash { get; }

    [Key(4)]
    public bool IsIncrementalScan { get; }
}
