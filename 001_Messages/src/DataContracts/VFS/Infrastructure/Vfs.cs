/*
 * Holds the nodes of one virtual file system, keyed by physical path in a case-insensitive
 * dictionary that both serializers write. Lazily built indexes key the same nodes, and the removed
 * nodes, by relative node path. Those indexes are patched on insert only once they exist. Add goes
 * through a static table keyed by NodeAddType. The scan-state methods find the node by physical
 * path and hand off to Node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Common.PathUtils;
using MessagePack;
using Messages.DataContracts.VFS.Enums;
using Newtonsoft.Json;
using Messages.Serialization.MessagePackFormatters.Common;
using Messages.DataContracts.Enums;
using Utilities.Common.Extensions;

namespace Messages.DataContracts.VFS.Infrastructure
{
	[MessagePack.MessagePackObject(false)]
	public sealed class Vfs
	{
		private static readonly Dictionary<NodeAddType, Action<Vfs, Node, IEnumerable<Node>>> _addNodeActions
			= new Dictionary<NodeAddType, Action<Vfs, Node, IEnumerable<Node>>>
				{
					{ NodeAddType.FolderEntry, AddFolderEntryData },
					{ NodeAddType.DecompiledData, AddDecompiledData },
					{ NodeAddType.Added, (vfs, targetNode, nodes) => AddNodes(vfs, nodes) },
					{ NodeAddType.FileContent, (vfs, targetNode, nodes) => AddNodes(vfs, nodes) },
					{ NodeAddType.Plugin, (vfs, targetNode, nodes) => { } },
					{ NodeAddType.Import, (vfs, _, nodes) => AddNodes(vfs, nodes) }
				};

		/// <summary>
		/// When built, TryAdd keeps the first node if two physical paths share one node path.
		/// </summary>
		private readonly Lazy<Dictionary<string, Node>> _relativeNodes;

		/// <summary>
		/// Built from PhysicalRemovedNodes on first access. ToDictionary throws if two removed
		/// nodes share a node path.
		/// </summary>
		private readonly Lazy<Dictionary<string, Node>> _relativeRemovedNodes;

		/// <summary>
		/// Both serializers construct through here. The removed set always starts empty because it
		/// is never serialized.
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		[MessagePack.SerializationConstructor]
		public Vfs(
			Guid id,
			Guid scanResultId,
			string rootNodePath,
			Dictionary<string, Node> physicalNodes)
		{
			Id = id;
			ScanResultId = scanResultId;
			RootNodePath = rootNodePath;
			PhysicalNodes = physicalNodes;

			PhysicalRemovedNodes = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);

			_relativeNodes = new Lazy<Dictionary<string, Node>>(() =>
			{
				var dict = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);

				foreach (var pair in PhysicalNodes)
				{
					dict.TryAdd(pair.Value.NodePath, pair.Value);
				}

				return dict;
			});

			_relativeRemovedNodes = new Lazy<Dictionary<string, Node>>(() =>
				PhysicalRemovedNodes.ToDictionary(
					x => x.Value.NodePath,
					x => x.Value,
					StringComparer.OrdinalIgnoreCase)
			);

			// The node whose relative path is '.' becomes root, compared with ordinal equality.
			// Failing that, the node keyed by rootNodePath is used, and if neither exists
			// construction throws.
			var root = physicalNodes.FirstOrDefault(x => x.Value.NodePath == ".").Value;
			if (root == null)
			{
				if (rootNodePath.IsNullOrWhiteSpace() || !physicalNodes.TryGetValue(rootNodePath, out var rootNode))
				{
					throw new ArgumentException("can't find root node", nameof(rootNodePath));
				}

				root = rootNode;
			}

			RootNode = root;
		}

		/// <summary>
		/// Keys come from PhysicalPath here, and the dictionary ignores case. Duplicate physical
		/// paths throw.
		/// </summary>
		public Vfs(Guid scanResultId,
			string rootNodePath, IEnumerable<Node> nodes) : this(Guid.NewGuid(),
			scanResultId, rootNodePath, nodes.ToDictionary(x => x.PhysicalPath, x => x, StringComparer.OrdinalIgnoreCase))
		{
		}

		/// <summary>
		/// The caller's dictionary is used as is, so its comparer and any later changes the caller
		/// makes are shared with this Vfs.
		/// </summary>
		public Vfs(Guid scanResultId,
			string rootNodePath, Dictionary<string, Node> nodes) : this(Guid.NewGuid(),
			scanResultId, rootNodePath, nodes)
		{
		}

		/// <summary>
		/// Keys nodes by PhysicalPath without regard to case; duplicate physical paths make
		/// ToDictionary throw.
		/// </summary>
		public Vfs(Guid id,
			Guid scanResultId,
			string rootNodePath,
			IReadOnlyCollection<Node> physicalNodes) : this(id, scanResultId, rootNodePath, physicalNodes.ToDictionary(node => node.PhysicalPath, StringComparer.OrdinalIgnoreCase))
		{
		}

		[Key("id")]
		public Guid Id { get; }

		[Key("scanResultId")]
		public Guid ScanResultId { get; set; }

		[Key("rootNodePath")]
		public string RootNodePath { get; }

		/// <summary>
		/// The formatter is given OrdinalIgnoreCase, matching the case-insensitive key lookups used
		/// everywhere else in this class.
		/// </summary>
		[Key("physicalNodes")]
		[MessagePackFormatter(typeof(DictionaryFormatter<Node>), StringComparison.OrdinalIgnoreCase)]
		public Dictionary<string, Node> PhysicalNodes { get; }

		[IgnoreMember] [JsonIgnore] public IReadOnlyCollection<Node> Nodes => PhysicalNodes.Values;

		[IgnoreMember]
		[JsonIgnore]
		public IReadOnlyDictionary<string, Node> RelativeNodes => _relativeNodes.Value;

		[IgnoreMember]
		[JsonIgnore]
		public IReadOnlyCollection<Node> RemovedNodes => PhysicalRemovedNodes.Values;

		[IgnoreMember]
		[JsonIgnore]
		public Dictionary<string, Node> PhysicalRemovedNodes { get; private set; }

		[IgnoreMember]
		[JsonIgnore]
		public IReadOnlyDictionary<string, Node> RelativeRemovedNodes => _relativeRemovedNodes.Value;

		[IgnoreMember]
		[JsonIgnore]
		public Node this[SystemPath physicalPath] => this[physicalPath.ToString()];

		/// <summary>
		/// Returns null for an unknown path, whereas the scan-state methods throw through
		/// GetTargetNode.
		/// </summary>
		[IgnoreMember]
		[JsonIgnore]
		public Node this[string physicalPath] => PhysicalNodes.TryGetValue(physicalPath, out var node) ? node : null;

		/// <summary>
		/// Accepts only Removed nodes at new physical paths, and anything else throws with a
		/// message naming the reason. A new key is detected by Count growing, because the indexer
		/// overwrites silently. Nodes before a failing one stay added.
		/// </summary>
		public void AddRemoved(IEnumerable<Node> nodes)
		{
			foreach (var node in nodes)
			{
				var count = PhysicalRemovedNodes.Count;

				if (node.LifeTimeStatus == LifeTimeStatus.Removed)
				{
					PhysicalRemovedNodes[node.PhysicalPath] = node;
				}

				if (count < PhysicalRemovedNodes.Count)
				{
					// If the index hasn't been built yet, its first build picks the node up from
					// PhysicalRemovedNodes.
					if (_relativeRemovedNodes.IsValueCreated)
					{
						_relativeRemovedNodes.Value[node.NodePath] = node;
					}
				}
				else
				{
					throw new ArgumentException(
						node.LifeTimeStatus == LifeTimeStatus.Removed
							? $"Node \"{node.PhysicalPath}\" already added!"
							: $"Node \"{node.PhysicalPath}\" hasn't valid life time status! Expected \"{LifeTimeStatus.Removed}\".",
						nameof(nodes));
				}
			}
		}

		[MessagePack.IgnoreMember] public Node RootNode { get; }

		/// <summary>
		/// Nodes are inserted with overwrite, so adding an existing physical path replaces the old
		/// node. Only the FolderEntry action reads targetNode.
		/// </summary>
		public void Add(NodeAddType addType, Node targetNode, IEnumerable<Node> nodes)
		{
			if (!_addNodeActions.TryGetValue(addType, out var action))
			{
				throw new ArgumentException($"You can't add node with NodeAddType: {addType}");
			}

			action(this, targetNode, nodes);
		}

		public void ClearRemovedNodes()
		{
			PhysicalRemovedNodes.Clear();

			if (_relativeRemovedNodes.IsValueCreated)
			{
				_relativeRemovedNodes.Value.Clear();
			}
		}

		/// <summary>
		/// Writes each node into the physical dictionary and, if it has been built, the relative
		/// index, so both views stay in step.
		/// </summary>
		private static void AddNodes(Vfs vfs, IEnumerable<Node> nodes)
		{
			foreach (var node in nodes)
			{
				vfs.PhysicalNodes[node.PhysicalPath] = node;

				if (vfs._relativeNodes.IsValueCreated)
				{
					vfs._relativeNodes.Value[node.NodePath] = node;
				}
			}
		}

		private static void AddFolderEntryData(Vfs vfs, Node targetNode, IEnumerable<Node> folderEntryNodes)
		{
			if (targetNode.NodeType != NodeType.Folder && targetNode.NodeType != NodeType.VirtualFolder)
			{
				throw new InvalidOperationException(
					$"Invalid node type. Content assignment is only available for nodes of type {NodeType.Folder} or {NodeType.VirtualFolder}.");
			}

			AddNodes(vfs, folderEntryNodes);
		}

		private static void AddDecompiledData(Vfs vfs, Node targetNode, IEnumerable<Node> decompileDataNodes)
		{
			var nodes = decompileDataNodes.Where(x => x.NodeType == NodeType.DecompiledData);
			AddNodes(vfs, nodes);
		}

		public Node GetParent(Node node)
		{
			return GetParent(node.NodePath);
		}

		/// <summary>
		/// The parent is the text before the last backslash, looked up in the relative index, which
		/// this call builds if needed. For example, src\a\b.cs looks up src\a. A path with no
		/// backslash, or one only at index 0, returns null.
		/// </summary>
		public Node GetParent(string nodePath)
		{
			Node parentNode = null;
			var index = nodePath.LastIndexOf('\\');

			if (index > 0)
			{
				var parentPath = nodePath.Substring(0, index);
				if (parentPath.Length < nodePath.Length)
				{
					_relativeNodes.Value.TryGetValue(parentPath, out parentNode);
				}
			}

			return parentNode;
		}

		/// <summary>
		/// Each of the four scan-state methods throws InvalidOperationException for an unknown
		/// physical path and returns the updated node.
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

		private Node GetTargetNode(string physicalPath)
		{
			if (PhysicalNodes.TryGetValue(physicalPath, out var node))
			{
				return node;
			}

			throw new InvalidOperationException($"Can't find target node \"{physicalPath}\".");
		}
	}
}
