using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace AI.Common.PathUtils
{
    public static class SystemPathTools
    {
        /// <summary>
        /// A null string gives an empty path.
        /// </summary>
        public static SystemPath AsPath(this string path) => new(path);

        public static SystemPath CreateDirectoryIfNotExists(SystemPath path) => path.CreateDirectoryIfNotExists();

        public static IEnumerable<SystemPath> EnumerateFiles(SystemPath path, bool recursive) => path.EnumerateFiles(recursive);

        public static IEnumerable<SystemPath> EnumerateDirectories(SystemPath path) => path.EnumerateDirectories();

        /// <summary>
        /// Walks the folder depth-first. For each entry the callback gets the parent's node, the
        /// entry's path inside the walk (rootPath, then the names below it) and the entry; it
        /// returns the entry's node, or null to leave the entry out, and a folder left out is not
        /// entered. Every entry is walked, logging folders included.
        /// </summary>
        public static void WalkThroughEntries<TNode>(this SystemPath folder, TNode root, SystemPath rootPath, EntryOptions options,
            Func<TNode, SystemPath, Entry, TNode> onEntry, CancellationToken cancellationToken) where TNode : class
        {
            foreach (var info in new DirectoryInfo(folder).EnumerateFileSystemInfos())
            {
                cancellationToken.ThrowIfCancellationRequested();
                var isFolder = info is DirectoryInfo;
                var nodePath = rootPath.Append(info.Name);
                var node = onEntry(root, nodePath, new Entry(info.FullName.AsPath(), isFolder));
                if (node is not null && isFolder)
                    info.FullName.AsPath().WalkThroughEntries(node, nodePath, options, onEntry, cancellationToken);
            }
        }
    }

    [Flags]
    public enum EntryOptions
    {
        None = 0,
        IncludeLoggingFolders = 1,
    }

    /// <summary>
    /// One file or folder met by WalkThroughEntries.
    /// </summary>
    public readonly struct Entry
    {
        public Entry(SystemPath path, bool isFolder)
        {
            Path = path;
            IsFolder = isFolder;
        }

        public SystemPath Path { get; }

        public bool IsFolder { get; }
    }

    public enum SaveConflictResolution
    {
        Default,
        Replace,
        Break,
        Skip,
    }
}
