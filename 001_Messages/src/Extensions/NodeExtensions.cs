using System.Runtime.CompilerServices;

using Messages.DataContracts.VFS.Enums;
using Messages.DataContracts.VFS.Infrastructure;
using CoreType = Messages.DataContracts.Enums.ScanAppType;

namespace Messages.Extensions;

public static class NodeExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsFileEntry(this Node node)
	{
		return IsFileEntry(node.NodeType);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsFileEntry(this NodeType nodeType)
	{
		// File and FileEntry count here but not in IsFileWithEntry, while FileWithEntry is the
		// reverse.
		return nodeType == NodeType.File || nodeType == NodeType.FileEntry
		                                 || nodeType == NodeType.FileWithDecompiledData
		                                 || nodeType == NodeType.FileWithDownloadedDependency;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsFileWithEntry(this Node node)
	{
		return IsFileWithEntry(node.NodeType);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsFileWithEntry(this NodeType nodeType)
	{
		return nodeType switch
		       {
			       NodeType.FileWithEntry            => true,
			       NodeType.FileWithDecompiledData   => true,
			       NodeType.FileWithDownloadedDependency => true,
			       _                                 => false
		       };
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsFile(this Node node)
	{
		return IsFile(node.NodeType);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsFolder(this Node node)
	{
		return IsFolder(node.NodeType);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsFile(this NodeType nodeType)
	{
		// FileWithEntry is added because it is the only file-with-entry type that IsFileEntry
		// leaves out.
		return nodeType.IsFileEntry() || nodeType == NodeType.FileWithEntry;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsFolder(this NodeType nodeType)
	{
		return nodeType == NodeType.Folder;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsIncludeInScan(this Node node)
	{
		// Both conditions are required, so a node flagged for scanning whose ScanByCores is None
		// is treated as excluded.
		return node.IncludeInScan && node.ScanByCores != CoreType.None;
	}
}
