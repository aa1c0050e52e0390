using AI.Common.PathUtils;

using Messages.DataContracts.VFS.Infrastructure;

namespace Messages.Extensions;

public static class VfsExtensions
{
	/// <summary>
	///     Перемещает PhysicalPath
	///     узлов VFS в корневом объекте VFS
	///     с одного корневого пути на другой,
	///     сохраняя относительные пути.
	///     Также перемещает сам корневой путь.
	/// </summary>
	/// <param name="vfs">
	///     Корневой объект VFS,
	///     узлы которого подлежат перемещению.
	/// </param>
	/// <param name="newRootPhysicalPath">
	///     Новый корневой путь
	///     вида D:/Rapid/name
	/// </param>
	public static Vfs Rebase(
		this Vfs vfs
		, SystemPath newRootPhysicalPath
		)
	{
		// Old root paths are found relative to the current root node's physical path.
		var vfsRootPhysicalPath = vfs.RootNode.PhysicalPath.AsPath();

		var newVfsNodes = vfs.Nodes.Select(node => RebaseVfsNode(node, vfsRootPhysicalPath, newRootPhysicalPath));

		// The node sequence is lazy; the rebasing runs when the new Vfs enumerates it.
		return new Vfs(vfs.ScanResultId, newRootPhysicalPath.ToString(), newVfsNodes);
	}

	private static Node RebaseVfsNode(
		Node node
		, SystemPath originalRootPhysicalPath
		, SystemPath newRootPhysicalPath
		)
	{
		char[] delimiters = ['/', '\\'];
		// Both roots and the node path are normalised to one separator style so that mixed '/' and
		// '\' paths still match the root prefix.
		originalRootPhysicalPath = originalRootPhysicalPath.ForceDirectorySeparator(delimiters);
		newRootPhysicalPath = newRootPhysicalPath.ForceDirectorySeparator(delimiters);

		var nodePhysicalPath = node.PhysicalPath.AsPath()
		                           .ForceDirectorySeparator(delimiters);

		var newPhysicalPath = nodePhysicalPath.Rebase(originalRootPhysicalPath, newRootPhysicalPath);

		// Only the physical path changes; the virtual path and core state carry over unchanged.
		return new Node(
			newPhysicalPath.ToString()
			, node.NodePath
			, node.MaxIssueLevel
			, node.ScanByCores
			, node.ScanningByCores
			, node.ScannedByCores
		);
	}
}
