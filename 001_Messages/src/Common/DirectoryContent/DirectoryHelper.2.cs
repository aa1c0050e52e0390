/*
 * Builds DirectoryContent trees from the file system and reads them back. GetDirectoryContent
 * wraps a single file in a one-file node, or walks a directory recursively through
 * FillDirectoryContent, and GetPaths flattens a tree into full paths under a chosen root. The
 * remaining extension methods classify a tree as empty, one file or a folder and pick a name for
 * it; they treat a node as empty only through its HasContent flag, not by counting entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AI.Common.PathUtils;
using Messages.DataContracts.VFS.Enums;

namespace Messages.Common.DirectoryContent
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Names the node that wraps a lone file: the parent directory's own name, normalized and
        /// without a trailing slash, or the fallback path unchanged when that directory has no
        /// parent.
        /// </summary>
        private static SystemPath ReplaceNameFromDirInfoIfParentNotNull(SystemPath dirPath, SystemPath fallbackPath)
        {
            var di = dirPath.GetDirectoryInfo();
            if (di.Parent == null)
            {
                return fallbackPath;
            }

            var path = di.Name.AsPath();
            path = path.GetStandardPath();
            return path.CutLastTrailingSlash();
        }
        public static DirectoryContent GetDirectoryContent(SystemPath targetPath, int depthLimit = 1, CancellationToken cancellationToken = default)
        {
            if (targetPath.FileExists())
            {
                return new DirectoryContent(ReplaceNameFromDirInfoIfParentNotNull(targetPath.GetDirectoryPath(), targetPath).ToString(), null, new[] { targetPath.GetName() }, true);
            }

            cancellationToken.ThrowIfCancellationRequested();

            if (!targetPath.DirectoryExists())
            {
                throw new DirectoryNotFoundException($"can't find \"{targetPath}\" system path");
            }

            // Walking starts at depth 0 with the caller's limit; with the default of 1 the target
            // and its subdirectories are listed, and grandchildren appear as named nodes with no
            // entries.
            return FillDirectoryContent(targetPath, 0, depthLimit, cancellationToken);
        }

        public static IReadOnlyCollection<SystemPath> GetPaths(DirectoryContent content, SystemPath rootPath, CancellationToken cancellationToken = default)
        {
            // A null tree and a tree whose HasContent is false both give an empty result.
            if (content == null || content.IsEmpty())
            {
                return Array.Empty<SystemPath>();
            }

            var paths = new List<SystemPath>();
            GetPaths(content, rootPath, paths, cancellationToken);
            return paths;
        }

        /// <summary>
        /// Preorder walk: at each level files come first, then each directory's path followed by
        /// everything under it, so a root holding file a and directory d with file b gives root/a,
        /// root/d, root/d/b.
        /// </summary>
        private static void GetPaths(DirectoryContent content, SystemPath rootPath, IList<SystemPath> paths,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            foreach (var file in content.Files)
            {
                paths.Add(rootPath.Append(file));
            }

            foreach (var directory in content.Directories)
            {
                var dirPath = rootPath.Append(directory.Name);
                paths.Add(dirPath);

                GetPaths(directory, dirPath, paths, cancellationToken);
            }
        }

        private static DirectoryContent FillDirectoryContent(SystemPath directoryPath, int depth, int depthLimit, CancellationToken token)
        {
            if (!directoryPath.DirectoryExists())
            {
                return null;
            }

            IReadOnlyCollection<string> files = Array.Empty<string>();
            IReadOnlyCollection<DirectoryContent> directories = Array.Empty<DirectoryContent>();
            // A negative limit lifts the bound; otherwise a directory deeper than the limit is
            // kept but not enumerated, so it comes back with empty collections and HasContent
            // false.
            if (depthLimit < 0 || depth <= depthLimit)
            {
                files = directoryPath.EnumerateFiles(token: token).Select(x => x.GetName()).ToList();
                // Subdirectories that no longer exist when visited come back null and are filtered
                // out.
                directories = directoryPath.EnumerateDirectories(token: token)
                    .Select(x => FillDirectoryContent(x, depth + 1, depthLimit, token))
                    .Where(x => x != null)
                    .ToList();
            }

            return new DirectoryContent(directoryPath.GetName(), directories, files,
                directories.Any() || files.Any());
        }

        public static bool IsEmpty(this DirectoryContent directoryContent)
        {
            // Compares a nullable bool, so a null node yields false rather than true.
            return directoryContent?.HasContent == false;
        }

        public static bool IsSingleFileContent(this DirectoryContent directoryContent)
        {
            return directoryContent != null && directoryContent.Files.Count == 1 && directoryContent.Directories.Count == 0;
        }

        /// <summary>
        /// Возвращает значение SourceType.
        /// Если файл - <see cref="IsSingleFileContent"/>
        /// </summary>
        public static SourceType GetSourceType(this DirectoryContent directoryContent)
        {
            if (directoryContent == null)
            {
                throw new ArgumentNullException(nameof(directoryContent));
            }

            // The empty check runs first, so a node holding one file but with HasContent false is
            // reported as Empty.
            if (directoryContent.IsEmpty())
            {
                return SourceType.Empty;
            }
            if (directoryContent.IsSingleFileContent())
            {
                return SourceType.File;
            }
            return SourceType.Folder;
        }

        public static string GetScanTargetName(this DirectoryContent directoryContent)
        {
            if (directoryContent == null)
            {
                throw new ArgumentNullException(nameof(directoryContent));
            }

            if (directoryContent.IsEmpty())
            {
                return null;
            }

            if (directoryContent.IsSingleFileContent())
            {
                return directoryContent.Files.First();
            }

            // Exactly one subdirectory and no files gives that subdirectory's name; any other mix,
            // such as two files, gives ".".
            if (directoryContent.Files.Count == 0 && directoryContent.Directories.Count == 1)
            {
                return directoryContent.Directories.First().Name;
            }

            return ".";
        }
    }
}
