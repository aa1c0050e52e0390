namespace Utilities.Common.FileSystemHelpers
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading;

	/// <summary>
	/// The half of FileSystemWalker that reads entries through the managed file-system API: item
	/// creation, deletion, the first-level listing, and the walk used where kernel32 is not there.
	/// </summary>
	public static partial class FileSystemWalker
	{
		/// <summary>
		/// The item of a file or folder at depth 0; a missing path gives a default item.
		/// </summary>
		public static FileSystemItem GetInfo(string physicalPath, CreateOptions options)
		{
			FileSystemInfo info = Directory.Exists(physicalPath) ? new DirectoryInfo(physicalPath) : new FileInfo(physicalPath);
			return info.Exists ? CreateItem(info, 0, null, options) : default;
		}

		/// <summary>
		/// True for a folder with no entries.
		/// </summary>
		public static bool IsEmptyFolder(string physicalPath) => !Directory.EnumerateFileSystemEntries(physicalPath).Any();

		/// <summary>
		/// Hands each entry of the folder, not its subfolders' entries, to onDirectory or onFile
		/// with the parent node, the folder path, its node path, the entry name and its last write
		/// time as a FILETIME value; each callback returns the node that the next entry gets.
		/// </summary>
		public static void GetFirstLevelEntriesForNode<TNode>(ref TNode node, string physicalPath, string nodePath,
			Func<TNode, string, string, string, long, TNode> onDirectory, Func<TNode, string, string, string, long, TNode> onFile,
			CancellationToken cancellationToken)
		{
			foreach (FileSystemInfo entry in new DirectoryInfo(physicalPath).EnumerateFileSystemInfos())
			{
				cancellationToken.ThrowIfCancellationRequested();
				long time = entry.LastWriteTimeUtc.ToFileTimeUtc();
				node = entry is DirectoryInfo
					? onDirectory(node, physicalPath, nodePath, entry.Name, time)
					: onFile(node, physicalPath, nodePath, entry.Name, time);
			}
		}

		/// <summary>
		/// Deletes the folder's contents one entry at a time, read-only files included; the folder
		/// itself stays.
		/// </summary>
		private static void DeleteNonParallel(string physicalPath, CancellationToken cancellationToken)
		{
			DirectoryInfo folder = new DirectoryInfo(physicalPath);
			if (!folder.Exists)
			{
				return;
			}

			foreach (FileSystemInfo entry in folder.EnumerateFileSystemInfos())
			{
				cancellationToken.ThrowIfCancellationRequested();
				if (entry is DirectoryInfo directory && (directory.Attributes & FileAttributes.ReparsePoint) == 0)
				{
					DeleteNonParallel(directory.FullName, cancellationToken);
				}

				entry.Attributes = FileAttributes.Normal;
				entry.Delete();
			}
		}

		/// <summary>
		/// EnumerateEntriesExNonParallel over the managed API: the root first, then depth-first
		/// every entry below it, reparse-point folders left out.
		/// </summary>
		private static IEnumerable<FileSystemItem> EnumerateEntriesExManaged(FileSystemItem root, int depth, int depthLimit, CreateOptions options, CancellationToken cancellationToken)
		{
			if ((depthLimit > 0) && (depth > depthLimit))
			{
				yield break;
			}

			cancellationToken.ThrowIfCancellationRequested();
			DirectoryInfo folder = new DirectoryInfo(root.PhysicalPath);
			if (depth == 0)
			{
				yield return CreateItem(folder, depth, null, options);
			}

			if (!folder.Exists)
			{
				yield break;
			}

			int childDepth = depth + 1;
			string parent = PathEx.GetFullPath(root.PhysicalPath, true);
			foreach (FileSystemInfo entry in folder.EnumerateFileSystemInfos())
			{
				cancellationToken.ThrowIfCancellationRequested();
				bool isFolder = entry is DirectoryInfo;
				if (isFolder && (entry.Attributes & FileAttributes.ReparsePoint) != 0)
				{
					continue;
				}

				FileSystemItem item = CreateItem(entry, childDepth, parent, options);
				yield return item;

				if (!isFolder)
				{
					continue;
				}

				foreach (FileSystemItem resultItem in EnumerateEntriesExManaged(item, childDepth, depthLimit, options, cancellationToken))
				{
					yield return resultItem;
				}
			}
		}

		/// <summary>
		/// Fills the fields that the options ask for, as TryCreateFileSystemItem does; folders get
		/// a trailing separator.
		/// </summary>
		private static FileSystemItem CreateItem(FileSystemInfo info, int depth, string parent, CreateOptions options)
		{
			bool isFolder = info is DirectoryInfo;
			DateTime creationTime = (options & CreateOptions.CreationTime) == CreateOptions.CreationTime ? info.CreationTimeUtc : default;
			DateTime lastAccessTime = (options & CreateOptions.LastAccessTime) == CreateOptions.LastAccessTime ? info.LastAccessTimeUtc : default;
			DateTime lastWriteTime = (options & CreateOptions.LastWriteTime) == CreateOptions.LastWriteTime ? info.LastWriteTimeUtc : default;
			long fileSize = (options & CreateOptions.FileSize) == CreateOptions.FileSize && info is FileInfo file ? file.Length : default;
			string fullPath = PathEx.GetFullPath(info.FullName, isFolder);
			string name = (options & CreateOptions.Name) == CreateOptions.Name ? info.Name : null;
			string parentItem = (options & CreateOptions.Parent) == CreateOptions.Parent ? parent : null;
			return new FileSystemItem(depth, parentItem, fullPath, name, creationTime, lastAccessTime, lastWriteTime, fileSize);
		}
	}
}
