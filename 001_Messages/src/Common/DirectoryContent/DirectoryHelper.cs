/*
 * Builds DirectoryContent trees from the file system and reads them back. GetDirectoryContent
 * wraps an existing file in a one-file node, or walks a directory through FillDirectoryContent
 * down to a depth limit; GetPaths flattens a tree into full paths under a root. The extension
 * methods classify a tree as empty, single file or folder and pick a scan target name from it.
 */
using AI.Common.PathUtils;
using Messages.DataContracts.SourcesSettings.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Messages.Common.DirectoryContent
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Returns dirPath's last segment, normalized and without a trailing slash, or fallbackPath
        /// when dirPath has no parent; for the file C:\src\a.cs this gives "src".
        /// </summary>
        private static SystemPath ReplaceNameFromDirInfoIfParentNotNull(SystemPath dirPath, SystemPath fallbackPath)
        {
            DirectoryInfo rootDi = dirPath.GetDirectoryInfo();
            if (rootDi.Parent is null)
            {
                return fallbackPath;
            }

            var normalizedName = rootDi.Name.AsPath();
            normalizedName = normalizedName.GetStandardPath();
            normalizedName = normalizedName.CutLastTrailingSlash();
            return normalizedName;
        }

        public static DirectoryContent GetDirectoryContent(SystemPath targetPath, int depthLimit = 1, CancellationToken cancellationToken = default)
        {
            // A file becomes a node named after its parent folder, holding only that file name,
            // flagged as having content, with no directories.
            if (targetPath.FileExists())
            {
                return new DirectoryContent(ReplaceNameFromDirInfoIfParentNotNull(targetPath.GetDirectoryPath(), targetPath).ToString(), null, new[] { targetPath.GetName() }, true);
            }

            cancellationToken.ThrowIfCancellationRequested();
            if (!targetPath.DirectoryExists())
            {
                throw new DirectoryNotFoundException($"can't find \"{targetPath}\" system path");
            }

            // Depth starts at 0: with the default limit of 1 the target and its subfolders have
            // their entries listed, while folders two levels down appear by name only, empty and
            // without content.
            return FillDirectoryContent(targetPath, 0, depthLimit, cancellationToken);
        }

        public static IReadOnlyCollection<SystemPath> GetPaths(DirectoryContent content, SystemPath rootPath, CancellationToken cancellationToken = default)
        {
            // A node whose flag is false is not walked, even when it holds children.
            if (content is null || content.IsEmpty())
            {
                return [];
            }

            List<SystemPath> paths = new();
            GetPaths(content, rootPath, paths, cancellationToken);
            return paths;
        }

        /// <summary>
        /// Depth-first: a node's files come before its subfolders, and each folder's path is added
        /// before its contents.
        /// </summary>
        private static void GetPaths(DirectoryContent content, SystemPath rootPath, IList<SystemPath> paths, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            foreach (string file in content.Files)
            {
                paths.Add(rootPath.Append(file));
            }

            foreach (DirectoryContent directory in content.Directories)
            {
                SystemPath path = rootPath.Append(directory.Name);
                paths.Add(path);
                GetPaths(directory, path, paths, cancellationToken);
            }
        }

        private static DirectoryContent FillDirectoryContent(SystemPath directoryPath, int depth, int depthLimit, CancellationToken token)
        {
            // A folder that disappears between listing and visiting yields null, which the
            // caller's Where drops.
            if (!directoryPath.DirectoryExists())
            {
                return null;
            }

            IReadOnlyCollection<string> files = [];
            IReadOnlyCollection<DirectoryContent> directories = [];

            // A negative depthLimit removes the limit; past the limit the node keeps empty lists,
            // so it reports no content.
            if (depthLimit < 0 || depth <= depthLimit)
            {
                files = directoryPath.EnumerateFiles(false, token).Select(x => x.GetName()).ToList();
                directories = directoryPath.EnumerateDirectories(false, token)
                           .Select(x => FillDirectoryContent(x, depth + 1, depthLimit, token))
                           .Where(x => x is not null)
                           .ToList();
            }

            return new DirectoryContent(directoryPath.GetName(), directories, files, directories.Any() || files.Any());
        }

        public static bool IsEmpty(this DirectoryContent directoryContent)
        {
            // True only for a non-null node whose flag is false; null yields false because the
            // comparison sees null.
            return directoryContent?.HasContent == false;
        }

        public static bool IsSingleFileContent(this DirectoryContent directoryContent)
        {
            return directoryContent is not null && directoryContent.Files.Count == 1 && directoryContent.Directories.Count == 0;
        }

        public static LocalSourceType GetSourceType(this DirectoryContent directoryContent)
        {
            if (directoryContent is null)
            {
                throw new ArgumentNullException(nameof(directoryContent));
            }

            if (directoryContent.IsEmpty())
            {
                return LocalSourceType.None;
            }

            if (directoryContent.IsSingleFileContent())
            {
                return LocalSourceType.File;
            }

            return LocalSourceType.Folder;
        }

        /// <summary>
        /// Gives null when empty, the file name for a single file, the folder name when the root
        /// holds exactly one folder and no files, and "." otherwise, such as for two files.
        /// </summary>
        public static string GetScanTargetName(this DirectoryContent directoryContent)
        {
            if (directoryContent is null)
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

            if (directoryContent.Files.Count == 0 && directoryContent.Directories.Count == 1)
            {
                return directoryContent.Directories.First().Name;
            }

            return ".";
        }
    }
}
