/*
 * Models a directory tree as nested nodes of names and file names, and builds such trees from
 * disk. A DirectoryContent keeps a name, optional child and file collections, and a content flag.
 * AddDirectory and AddFile append into the supplied collections, skip null ones, and always set
 * the flag. DirectoryHelper fills trees in one of two ways: breadth-first with a depth limit,
 * queuing child nodes and calling FileSystemWalker for each level, or recursively through
 * DirectoryInfo. Its extension methods then read the flag and the counts to classify a tree as
 * empty, a single file or a folder, and to pick a scan target name.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Newtonsoft.Json;
using System.Threading;
using Messages.Infrascture.Enums;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Messages.DataContracts.VFS;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Utilities.Common.Extensions;
using Utilities.Common.FileSystemHelpers;
using Messages.DataContracts.VFS.Enums;

namespace Messages.DataContracts
{
    /// <summary>
    /// Only the four key fields travel through MessagePack and JSON. The public views below are
    /// ignored by both serializers, so a null collection is written as null rather than as an empty
    /// one.
    /// </summary>
    [MessagePackObject]
    public sealed class DirectoryContent
    {
        
        [Key(0)]
        public readonly string Name;
        /// <summary>
        /// JsonProperty lets Json.NET read and write these private fields.
        /// </summary>
        [JsonProperty, Key(1)]
        private readonly IReadOnlyCollection<DirectoryContent> _directories;
        [JsonProperty, Key(2)]
        private readonly IReadOnlyCollection<string> _files;
        [JsonProperty, Key(3)]
        private bool _hasContent;

        /// <summary>
        /// Collections are stored as given, without copying. Passing lists lets later Add calls
        /// append to them. Passing null makes the node a leaf whose getters return empty arrays.
        /// </summary>
        [SerializationConstructor, JsonConstructor]
        public DirectoryContent(
            string name, 
            IReadOnlyCollection<DirectoryContent> directories,
            IReadOnlyCollection<string> files,
            bool hasChildren)
        {
            Name = name;
            _directories = directories;
            _files = files;
            _hasContent = hasChildren;
        }

        /// <summary>
        /// Leaf with no child collections. hasContent records whether the directory holds entries
        /// that were not loaded.
        /// </summary>
        public DirectoryContent(
            string name,
            bool hasContent)
            : this(name, null, null, hasContent)
        { }

        public DirectoryContent(string name) : this(name, null, null, false)
        { }

        [IgnoreMember]
        [JsonIgnore]
        public bool HasContent => _hasContent;

        /// <summary>
        /// Null collections read as a shared empty array, so callers can take Count without null
        /// checks.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public IReadOnlyCollection<DirectoryContent> Directories => _directories ?? Array.Empty<DirectoryContent>();
        [IgnoreMember]
        [JsonIgnore]
        public IReadOnlyCollection<string> Files => _files ?? Array.Empty<string>();

        /// <summary>
        /// The flag is set even when _directories is null and the child cannot be stored. Returns
        /// this, so calls can be chained and the result can be handed back to the walker.
        /// </summary>
        public DirectoryContent AddDirectory(DirectoryContent directory)
        {
            _hasContent = true;

            if (_directories is ICollection<DirectoryContent> mutableColection)
                mutableColection.Add(directory);

            return this;
        }

        /// <summary>
        /// Same rule as AddDirectory: the flag is set even when _files is null and the name is
        /// dropped.
        /// </summary>
        public DirectoryContent AddFile(string file)
        {
            _hasContent = true;

            if (_files is ICollection<string> mutableColection)
                mutableColection.Add(file);

            return this;
        }

        /// <summary>
        /// Used for nodes at the depth limit, to mark them non-empty without loading their
        /// children.
        /// </summary>
        public DirectoryContent SetHasContent()
        {
            _hasContent = true;

            return this;
        }

        /// <summary>
        /// A single shared instance, so calling SetHasContent or an Add method on it changes it for
        /// every user.
        /// </summary>
        public static readonly DirectoryContent Empty = new (string.Empty, false);
    }

    public static class DirectoryHelper
    {
        /// <summary>
        /// Matches any two consecutive dots anywhere in the string, so "a..b" matches as well as
        /// "../x".
        /// </summary>
        private static readonly Regex _directoryUpCommandPattern = new Regex(@"\.\.", RegexOptions.Compiled);

        /// <summary>
        /// True only for an existing directory that FileSystemWalker reports empty. A missing path
        /// or a file gives false.
        /// </summary>
        public static bool IsEmpty(string directoryPath) =>
            directoryPath
                .AsPath()
                .Exists(out bool isDirectory, useCache: false)
            && isDirectory
            && FileSystemWalker
                .IsEmptyFolder(directoryPath);

        /// <summary>
        /// Succeeds only when the directory has exactly one entry and that entry's path has no
        /// trailing slash. For example, [a.txt] gives true with "a.txt", while [a.txt, b.txt] or
        /// [sub/] give false.
        /// </summary>
        public static bool TryGetSingleFileName(string directoryPath, out string fileName)
        {
            // Ensures fileName is empty on every false return.
            fileName = string.Empty;
            if (directoryPath.AsPath()
                .Exists(out bool isDirectory, useCache: false) && isDirectory)
            {
                using var enumerator = directoryPath.AsPath().GetContentsFileNames().GetEnumerator();
                if (enumerator.MoveNext())
                {
                    var path = enumerator.Current.AsPath();
                    // The second MoveNext must fail, which proves there is no further entry.
                    if (!path.EndsWithTrailingSlash() && enumerator.MoveNext() == false)
                    {
                        fileName = path;
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool IsSingleFileContent(string directoryPath)
        {
            if (directoryPath.AsPath()
                .Exists(out bool isDirectory, useCache: false) && isDirectory)
            {
                using var enumerator = directoryPath.AsPath().GetContentsFileNames().GetEnumerator();
                // Short-circuit order: a first entry exists, it has no trailing slash, and no
                // second entry follows.
                return enumerator.MoveNext() && enumerator.Current.AsPath().EndsWithTrailingSlash() == false && enumerator.MoveNext() == false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Breadth-first build. The root is filled at depth 1. A child directory found while
        /// currentDepth &lt; depthLimit gets lists and is queued, and it is filled one level deeper
        /// when dequeued. At the limit, children stay unloaded and are only flagged if non-empty on
        /// disk. With depthLimit 2, the root and its children are listed, and grandchildren are
        /// flagged leaves.
        /// </summary>
        public static DirectoryContent GetDirectoryContent(
            string target,
            int depthLimit = 1,
            CancellationToken cancellationToken = default)
        {
            SystemPath tagetPath = target.AsPath();
            // A file target yields one node holding just that file name, with HasContent true. The
            // node is named after the file's parent folder, or after the file's standardized path
            // when that folder has no parent.
            if (tagetPath.FileExists())
            {
                DirectoryInfo fileParent = tagetPath.GetDirectoryName().CutLastTrailingSlash().ToDirectoryInfo();
                return new DirectoryContent(fileParent.Parent != null ? fileParent.Name.AsPath().ToStandard().CutLastTrailingSlash() : tagetPath.ToStandard(),
                    null,
                    new[] { tagetPath.GetFileName() },
                    true);
            }
            // Cancellation is checked only after the file case, and thereafter by the walker.
            cancellationToken.ThrowIfCancellationRequested();
            if (!tagetPath.DirectoryExists())
            {
                // A path that is neither a file nor a directory throws.
                throw new DirectoryNotFoundException($"can't find \"{target}\" system path");
            }
            var queue = new Queue<(string, DirectoryContent, int)>();

            var newNode = tagetPath.ToDirectoryInfo();
            // A root directory with no parent uses its standardized full path as its name.
            var root = new DirectoryContent(newNode.Parent != null ? newNode.Name.AsPath().ToStandard().CutLastTrailingSlash() : tagetPath.ToStandard(),
                new List<DirectoryContent>(),
                new List<string>(),
                false);
            DirectoryContent current = root;
            var rootPath = target;
            var rootDepth = 1;
            FillFirstLevelEntriesForNode(ref root, rootPath, rootDepth, depthLimit, queue, cancellationToken);

            while (queue.Any())
            {
                // The dequeued node is the one to be filled. depth is the level of its parent's
                // pass, hence the +1 below.
                var (path, parentDirectory, depth) = queue.Dequeue();
                current = parentDirectory;
                rootPath = path;
                rootDepth = depth + 1;
                FillFirstLevelEntriesForNode(ref current, rootPath, rootDepth, depthLimit, queue, cancellationToken);
            }

            return root;
        }
        
        /// <summary>
        /// Null input gives false.
        /// </summary>
        public static bool HasDirectoryUpCommand(string path)
        {
            if (path == null)
                return false;

            return _directoryUpCommandPattern.IsMatch(path);
        }

        /// <summary>
        /// Lists one level of fullPath through FileSystemWalker. The directory callback builds a
        /// child node and adds it to the parent. The file callback adds the file name.
        /// </summary>
        private static void FillFirstLevelEntriesForNode(
            ref DirectoryContent directory,
            string fullPath,
            int currentDepth,
            int depthLimit,
            Queue<(string, DirectoryContent, int)> queue,
            CancellationToken cancellationToken)
        {
            FileSystemWalker.GetFirstLevelEntriesForNode(
                ref directory,
                fullPath,
                fullPath,
                (parent, path, nodePath, nodeName, time) =>
                {

                    IReadOnlyCollection<DirectoryContent> dirs = null;
                    IReadOnlyCollection<string> files = null;
                    // Only children below the limit get mutable lists, so only those can receive
                    // entries when they are dequeued.
                    if (currentDepth < depthLimit)
                    {
                        dirs = new List<DirectoryContent>();
                        files = new List<string>();
                    }
                    var newNode = new DirectoryContent(nodeName, dirs, files, false);
                    var nodeFullPath = Path.Combine(path, nodeName);

                    if (currentDepth < depthLimit)
                    {
                        // Enqueued with the current depth. GetDirectoryContent adds one when it
                        // dequeues the entry.
                        queue.Enqueue((nodeFullPath, newNode, currentDepth));
                    }
                    else if (!FileSystemWalker.IsEmptyFolder(nodeFullPath))
                    {
                        newNode = newNode.SetHasContent();
                    }

                    return parent.AddDirectory(newNode);
                },
                (parent, path, nodePath, nodeName, time) =>
                {
                    return parent.AddFile(nodeName);
                }, cancellationToken);
        }

        
        
        /// <summary>
        /// Recursive build without a depth limit. With needExpand true, every subdirectory is
        /// expanded fully. With false, each subdirectory becomes a leaf flagged from a disk
        /// emptiness check. The resulting node holds arrays, unlike the lists used by the
        /// breadth-first overload.
        /// </summary>
        public static DirectoryContent GetDirectoryContent(
            string directoryPath, 
            bool needExpand,
            CancellationToken cancellationToken = default)
        {
            // Checked on entry to each recursive call, so cancellation is seen once per directory.
            cancellationToken.ThrowIfCancellationRequested();
            var di = new DirectoryInfo(directoryPath);
            // DirectoryInfo.GetDirectories throws DirectoryNotFoundException when directoryPath
            // does not exist.
            DirectoryInfo[] dis = di.GetDirectories();
            DirectoryContent[] dirs = new DirectoryContent[dis.Length];
            for (int i = 0; i < dis.Length; i++)
            {
                var d = dis[i];

                if (needExpand)
                {
                    dirs[i] = GetDirectoryContent(d.FullName, needExpand, cancellationToken);
                }
                else
                {
                    dirs[i] = new DirectoryContent(d.Name, !IsEmpty(d.FullName));
                }
            }

            var files = di.GetFiles()
                .Select(x => x.Name)
                .ToArray();
            // HasContent comes from the disk check on this directory, not from the arrays just
            // built.
            return new DirectoryContent(di.Name, dirs, files, !IsEmpty(di.FullName));
        }

        /// <summary>
        /// Reads only the flag, not the collections. Null gives false, so null counts as not empty.
        /// </summary>
        public static bool IsEmpty(this DirectoryContent directoryContent)
        {
            return directoryContent != null && !directoryContent.HasContent;
        }
        
        /// <summary>
        /// True for exactly one file and no directories. Null gives false.
        /// </summary>
        public static bool IsSingleFileContent(this DirectoryContent directoryContent)
        {
            return directoryContent != null && directoryContent.Files.Count == 1 && directoryContent.Directories.Count == 0;
        }       
        
        /// <summary>
        /// Empty is tested first, so a node whose flag is false counts as Empty even if it lists
        /// one file.
        /// </summary>
        public static SourceType GetSourceType(this DirectoryContent directoryContent)
        {
            if (directoryContent == null)
                throw new ArgumentNullException(nameof(directoryContent));
            
            if (directoryContent.IsEmpty())
                return SourceType.Empty;
            
            if (directoryContent.IsSingleFileContent())
                return SourceType.File;

            return SourceType.Folder;
        }        
        
        /// <summary>
        /// Returns null for an empty tree and the file name for a single file. A lone directory
        /// with no files returns that directory's name, and anything else returns ".". For example,
        /// files [] with dirs [src] gives "src", and files [a, b] gives ".".
        /// </summary>
        public static string GetScanTargetName(this DirectoryContent directoryContent)
        {
            if (directoryContent == null)
                throw new ArgumentNullException(nameof(directoryContent));
            
            if (directoryContent.IsEmpty())
                return null;
            
            if (directoryContent.IsSingleFileContent())
                return directoryContent.Files.First();

            
            if (directoryContent.Files.Count == 0 && directoryContent.Directories.Count == 1)
                return directoryContent.Directories.First().Name;

            return ".";

        }
    }
}
