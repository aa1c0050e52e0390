/*
 * Maps scanned files and folders to Node objects under two keys: PhysicalNodes by physical path,
 * which is the serialized state, and a lazily built view by NodePath. The constructor finds the
 * root node by NodePath "." and otherwise by RootNodePath in the physical map. Add looks up a
 * helper in a static table keyed by NodeAddType; the helpers write into PhysicalNodes and, once
 * the NodePath view exists, into that view as well, keeping both in step. Removed nodes live in a
 * separate map that is not serialized, filled by AddRemoved and emptied by ClearRemovedNodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Messages.DataContracts.Enums;
using Messages.Serialization;
using MessagePack;
using MessagePack.Formatters;
using Newtonsoft.Json;
using Utilities.Common.Extensions;
using Messages.DataContracts.VFS.Enums;

namespace Messages.DataContracts.VFS
{
    /// <summary>
    /// Used for describing relations between paths and <see cref="Node"/>s
    /// </summary>
    [MessagePackObject]
    public sealed class Vfs
    {
        /// <summary>
        /// Built on the first read of RelativeNodes or the first GetParent call; after that, every
        /// add must also write here, which AddNodes does.
        /// </summary>
        private readonly Lazy<Dictionary<string, Node>> _relativeNodes;
        private readonly Lazy<Dictionary<string, Node>> _relativeRemovedNodes;

        [SerializationConstructor]
        [JsonConstructor]
        public Vfs(Guid id, Guid scanResultId, string rootNodePath, Dictionary<string, Node> physicalNodes)
        {
            Id = id;
            ScanResultId = scanResultId;
            RootNodePath = rootNodePath;
            PhysicalNodes = physicalNodes;
            // Not deserialized, so each instance, including a deserialized one, starts with no
            // removed nodes.
            PhysicalRemovedNodes = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);
            _relativeNodes = new Lazy<Dictionary<string, Node>>(() => {
                var result = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);
                
                foreach (var item in PhysicalNodes)
                {
                    // TryAdd keeps the first node seen for a NodePath (case-insensitive), so when
                    // two physical paths share a NodePath, the view holds whichever one is
                    // enumerated first.
                    result.TryAdd(item.Value.NodePath, item.Value);
                }
                return result;
            });
            // Unlike the view above, ToDictionary throws if two removed nodes share a NodePath,
            // ignoring case.
            _relativeRemovedNodes = new Lazy<Dictionary<string, Node>>(() => PhysicalRemovedNodes.ToDictionary(x => x.Value.NodePath, x => x.Value, StringComparer.OrdinalIgnoreCase));
            // The "." match uses case-sensitive string equality; if several nodes qualify, the
            // first one enumerated becomes the root.
            var rootNode = physicalNodes.FirstOrDefault(x => x.Value.NodePath == ".").Value;
            if (rootNode == null)
            {
                // In the fallback, RootNodePath is used as a physical-path key. The constructor
                // throws when that path is blank or absent, so a constructed Vfs always has a
                // non-null RootNode.
                if (rootNodePath.IsNullOrWhiteSpace() || !physicalNodes.TryGetValue(rootNodePath, out Node byRootNodePath))
                {
                    throw new ArgumentException("can't find root node", nameof(rootNodePath));
                }
                rootNode = byRootNodePath;
            }
            RootNode = rootNode;
        }
        
        /// <summary>
        /// ToDictionary throws on two nodes with the same PhysicalPath; the map is keyed by
        /// PhysicalPath, case-insensitive.
        /// </summary>
        public Vfs(Guid scanResultId, string rootNodePath, IEnumerable<Node> nodes) : this(Guid.NewGuid(), scanResultId, rootNodePath, nodes.ToDictionary(x => x.PhysicalPath, x => x, StringComparer.OrdinalIgnoreCase))
        {
        }
        
        /// <summary>
        /// The given dictionary becomes PhysicalNodes itself, so its comparer decides lookups; a
        /// case-sensitive dictionary makes the indexer and GetTargetNode case-sensitive.
        /// </summary>
        public Vfs(Guid scanResultId, string rootNodePath, Dictionary<string, Node> nodes) : this(Guid.NewGuid(), scanResultId, rootNodePath, nodes)
        {
        }
        
        [Key("id")]
        public Guid Id { get; }
        
        [Key("scanResultId")]
        public Guid ScanResultId { get; }
        
        [Key("rootNodePath")]
        public string RootNodePath { get; }

        /// <summary>
        /// Only this, Id, ScanResultId and RootNodePath are serialized; RootNode and the NodePath
        /// views are rebuilt by the constructor after deserialization.
        /// </summary>
        [Key("physicalNodes")]
        [MessagePackFormatter(typeof(DictionaryFormatter<Node>), StringComparison.OrdinalIgnoreCase)]
        public Dictionary<string, Node> PhysicalNodes { get; }

        [JsonIgnore]
        [IgnoreMember]
        public IReadOnlyCollection<Node> Nodes => PhysicalNodes.Values;
        
        [JsonIgnore]
        [IgnoreMember]
        public IReadOnlyDictionary<string, Node> RelativeNodes => _relativeNodes.Value;

        [JsonIgnore]
        [IgnoreMember]
        public IReadOnlyCollection<Node> RemovedNodes => PhysicalRemovedNodes.Values;

        [JsonIgnore]
        [IgnoreMember]
        public Dictionary<string, Node> PhysicalRemovedNodes { get; private set; }

        [JsonIgnore]
        [IgnoreMember]
        public IReadOnlyDictionary<string, Node> RelativeRemovedNodes => _relativeRemovedNodes.Value;

        [JsonIgnore]
        [IgnoreMember]
        public Node this[string physicalPath] {
            get
            {
                // Returns null for an unknown path, whereas GetTargetNode throws.
                PhysicalNodes.TryGetValue(physicalPath, out var node);
                return node;
            }
        }

        /// <summary>
        /// Every node must have LifeTimeStatus Removed and a physical path not already in the
        /// removed map; when the count does not grow, one of these rules failed. Nodes processed
        /// before a failing one stay added, because the loop stops at the throw.
        /// </summary>
        public void AddRemoved(IEnumerable<Node> nodes)
        {
            foreach (var node in nodes)
            {
                var oldCount = PhysicalRemovedNodes.Count;
                if (node.LifeTimeStatus == LifeTimeStatus.Removed)
                {
                    PhysicalRemovedNodes[node.PhysicalPath] = node;
                }
                if (oldCount < PhysicalRemovedNodes.Count)
                {
                    if (_relativeRemovedNodes.IsValueCreated)
                    {
                        // Syncs the NodePath view only if it has been built; otherwise the view
                        // will later be built from PhysicalRemovedNodes and include this node
                        // anyway.
                        _relativeRemovedNodes.Value[node.NodePath] = node;
                    }
                } 
                else 
                {
                    throw new ArgumentException(node.LifeTimeStatus == LifeTimeStatus.Removed ? $"Node \"{node.PhysicalPath}\" already added!" : $"Node \"{node.PhysicalPath}\" hasn't valid life time status! Expected \"Removed\".", nameof(nodes));
                }
            }
        }

        public void Add(NodeAddType addType, Node targetNode, IEnumerable<Node> nodes)
        {
            // An unknown NodeAddType throws before any node is touched. SigmaAnalyzerVuxClasses
            // maps to a no-op, so its nodes are dropped without error, while SigmaAnalysis,
            // SigmaAnalyzerBin and JSASTData add every node without checks.
            if (!_addNodeActions.TryGetValue(addType, out Action<Vfs, Node, IEnumerable<Node>> action))
            {
                throw new ArgumentException($"You can't add node with {nameof(NodeAddType)}: {addType}");
            }
            action(this, targetNode, nodes);
        }

        
        public void ClearRemovedNodes()
        {
            PhysicalRemovedNodes.Clear();
            // Same rule as in AddRemoved: the NodePath view is only touched if it already exists.
            if (_relativeRemovedNodes.IsValueCreated)
            {
                _relativeRemovedNodes.Value.Clear();
            }
        }

        private static void AddNodes(Vfs vfs, IEnumerable<Node> nodes)
        {
            foreach (var node in nodes)
            {
                // Assigning through the indexer replaces a node with the same physical path
                // instead of throwing, unlike AddRemoved.
                vfs.PhysicalNodes[node.PhysicalPath] = node;
                if (vfs._relativeNodes.IsValueCreated)
                {
                    vfs._relativeNodes.Value[node.NodePath] = node;
                }
            }
        }

        private static void AddFolderEntryData(Vfs vfs, Node targetNode, IEnumerable<Node> folderEntryNodes)
        {
            // targetNode is only type-checked; the folder's entries go into the flat maps like any
            // other node.
            if (targetNode.NodeType != NodeType.Folder && targetNode.NodeType != NodeType.VirtualFolder)
            {
                throw new InvalidOperationException($"Invalid node type. Content assignment is only available for nodes of type {NodeType.Folder} or {NodeType.VirtualFolder}.");
            }
            AddNodes(vfs, folderEntryNodes);
        }

        private static void AddDecompiledData(Vfs vfs, Node targetNode, IEnumerable<Node> decompileDataNodes)
        {
            var duplicates = decompileDataNodes.Where(x => x.NodeType == NodeType.DecompiledData);
            AddNodes(vfs, duplicates);
        }

        public Node GetParent(Node node)
        {
            return GetParent(node.NodePath);
        }

        public Node GetParent(string nodePath)
        {
            Node node = default;
            // The parent is found purely from the text of NodePath, split on backslashes. For
            // example, "src\lib\a.cs" gives "src\lib". "a.cs" (no backslash) and "\a.cs" (index 0)
            // both give null.
            int index = nodePath.LastIndexOf('\\');
            if (index > 0)
            {
                var parentPath = nodePath[..index];
                if (parentPath.Length < nodePath.Length)
                {
                    // Reading .Value builds the NodePath view here if no earlier call has built
                    // it.
                    _relativeNodes.Value.TryGetValue(parentPath, out node);
                }
            }
            return node;
        }
        
        /// <summary>
        /// GetTargetNode throws InvalidOperationException for an unknown physical path; otherwise
        /// the method returns the same node it forwarded the call to.
        /// </summary>
        public Node ShouldScanByCore(string physicalPath, ScanAppType core)
        {
            var targetNode = GetTargetNode(physicalPath);
            targetNode.ShouldScanByCore(core);
            return targetNode;
        }
        
        public Node ShouldNotScanByCore(string physicalPath, ScanAppType core)
        {
            var targetNode = GetTargetNode(physicalPath);
            targetNode.ShouldNotScanByCore(core);
            return targetNode;
        }
        
        public Node SetScanningByCore(string physicalPath, ScanAppType scanningByCore)
        {
            var targetNode = GetTargetNode(physicalPath);
            targetNode.SetScanningByCore(scanningByCore);
            return targetNode;
        }
        
        public Node SetScannedByCore(string physicalPath, ScanAppType scannedByCore)
        {
            var targetNode = GetTargetNode(physicalPath);
            targetNode.SetScannedByCore(scannedByCore);
            return targetNode;
        }
        
        /// <summary>
        /// Shared by the four ByCore methods, so all of them fail the same way on an unknown path.
        /// </summary>
        private Node GetTargetNode(string physicalPath)
        {
            if (PhysicalNodes.TryGetValue(physicalPath, out var targetNode))
            {
                return targetNode;
            }
            throw new InvalidOperationException($"Can't find target node \"{physicalPath}\".");
        }

        /// <summary>
        /// Not serialized; the constructor recomputes it, so every deserialization must pass
        /// through that constructor.
        /// </summary>
        [IgnoreMember]
        public Node RootNode { get; }
        
        /// <summary>
        /// NodeAddType - Action of {Vfs} {Target Node} {Nodes to be added}
        /// </summary>
        private static readonly Dictionary<NodeAddType, Action<Vfs, Node, IEnumerable<Node>>> _addNodeActions = new ()
        {
            { NodeAddType.FolderEntry, AddFolderEntryData },
            { NodeAddType.DecompiledData, AddDecompiledData },
            { NodeAddType.SigmaAnalysis, (vfs, targetNode, nodes) => AddNodes(vfs, nodes)},
            { NodeAddType.SigmaAnalyzerBin, (vfs, targetNode, nodes) => AddNodes(vfs, nodes)},
            { NodeAddType.SigmaAnalyzerVuxClasses, (vfs, targetNode, nodes) => {/*ignored*/} },
            { NodeAddType.JSASTData, (vfs, _, nodes) => AddNodes(vfs, nodes) }
        };
    }
}
