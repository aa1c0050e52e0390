using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using AI.Common.PathUtils;
using Microsoft.Extensions.Logging;

namespace Utilities.Common.Compression
{
    public class DotNetCompressor : ICompressor
    {
        private const char PathSeparatorChar = '/';

        private readonly ILogger _logger;

        private readonly char[] _invalidChars;

        public DotNetCompressor(ILogger<DotNetCompressor> logger , char[] customInvalidChars = null)
        {
            _logger = logger;
            _invalidChars = customInvalidChars;
        }
        public DotNetCompressor(ILogger logger , char[] customInvalidChars = null)
        {
            _logger = logger;
            _invalidChars = customInvalidChars;
        }

        public void CompressFile(SystemPath sourceFile, SystemPath destinationFile)
        {
            using var createdArchive = destinationFile.OpenZipFile(ZipArchiveMode.Create);
            createdArchive.CreateEntryFromFile(sourceFile.ToString(), sourceFile.GetName());
        }

        public void CompressFolder(SystemPath sourceFolder, SystemPath destinationFile, bool includeRootDirectory = false)
        {
            ZipFile.CreateFromDirectory(sourceFolder.ToString(), destinationFile.ToString(), CompressionLevel.Fastest, includeRootDirectory, Encoding.UTF8);
        }

        public void DecompressFolder(SystemPath sourceFile, SystemPath destinationFolder, CancellationToken cancellationToken, Action<int> unpackProgress = null)
        {
            using var archive = sourceFile.OpenZipFile(ZipArchiveMode.Read);
            DecompressFolder(archive, destinationFolder, cancellationToken, unpackProgress);
        }

        /// <summary>
        /// Uncompress the archive folder to a given destination
        /// </summary>
        /// <param name="archive">The archive to be uncompress</param>
        /// <param name="destinationFolder">The path to uncompress the archive</param>
        /// <param name="cancellationToken">The cancellation token to stop all process</param>
        /// <param name="unpackProgress">An action to notify the progress in the unpack progress</param>
        public void DecompressFolder(ZipArchive archive, SystemPath destinationFolder, CancellationToken cancellationToken, Action<int> unpackProgress = null)
        {
            var destinationFolderPath = destinationFolder.EscapePath(_invalidChars).CreateDirectoryIfNotExists();
            // Appending the separator makes the prefix check below match whole folder names only.
            // Without it, a target of "/out" would also accept "/out2/x".
            var destinationRoot = destinationFolderPath.GetFullPath().ToString();
            if (!Path.EndsInDirectorySeparator(destinationRoot))
            {
                destinationRoot += Path.DirectorySeparatorChar;
            }

            int totalEntries = archive.Entries.Count;
            // Counting starts at 1 and progress is reported before the entry is extracted. With 4
            // entries the first report covers 1 of 4 and the last covers 4 of 4.
            int entryCount = 1;
            long previousProgress = 0;

            foreach (var entry in archive.Entries)
            {
                // Cancellation is checked once per entry, and files already extracted stay on
                // disk.
                cancellationToken.ThrowIfCancellationRequested();
                PercentageCalculator.CalculateAndNotifyIfNew(ref previousProgress, totalEntries, entryCount, unpackProgress);

                entryCount++;

                // Cutting Name off FullName leaves the directory part: "a/b/c.txt" gives "a/b/".
                // For a folder entry Name is empty, so the whole FullName is kept.
                var entryPath = entry.FullName[0..^entry.Name.Length].AsPath().EscapePath(_invalidChars);
                var entryFileName = SystemPath.EscapeFileName(entry.Name, _invalidChars);

                var entryDirectory = destinationFolderPath.Append(entryPath);
                var entryDestinationPath = entryDirectory.Append(entryFileName).GetFullPath();

                // Entries whose resolved full path leaves the target folder, for example through
                // "..", are logged and skipped instead of extracted. The comparison is ordinal, so
                // case must match exactly.
                if (!entryDestinationPath.ToString().StartsWith(destinationRoot, StringComparison.Ordinal))
                {
                    _logger.LogWarning("File '{}' is outside of the unpack directory, skip", entry.FullName);
                    continue;
                }

                // The directory is created before the folder-entry check so that empty folders in
                // the archive still appear on disk.
                entryDirectory.CreateDirectoryIfNotExists();

                if (entry.FullName[^1] == PathSeparatorChar)
                {
                    continue;
                }

                // Existing files at the destination are overwritten.
                entry.ExtractToFile(entryDestinationPath, true);

                if (entryDestinationPath.IsFileReadableAndWritable() == false)
                {
                    entryDestinationPath.SetUnixFileMode(Convert.ToInt32("644", 8));
                }
            }
        }

        /// <summary>
        /// Compress a folder into one zip file
        /// </summary>
        /// <param name="sourceFolder">The physical path of the folder to compress</param>
        /// <param name="destinationFile">The destination zip file</param>
        /// <param name="excludedPaths">Paths to exclude</param>
        /// <param name="includeRootDirectory">Does it include the root folder?</param>
        /// <param name="cancellationToken">A reference to stop the compression process</param>
        public void CompressFolder(SystemPath sourceFolder, SystemPath destinationFile, IReadOnlyCollection<SystemPath> excludedPaths, bool includeRootDirectory, CancellationToken cancellationToken)
        {
            var root = new ArchiveNode(sourceFolder, SystemPath.Empty);
            // Trailing slashes are trimmed so "logs/" matches "logs". Matching is exact against
            // each entry's full path, so excluded paths must be given in that same full form.
            var excludedPathsSearch = excludedPaths.Select(path => path.TrimTrailingSlashes()).ToHashSet();
            // When the root directory is included, every entry name is prefixed with the source
            // folder's name.
            var rootPath = includeRootDirectory ? sourceFolder.GetFileInfo().Name.AsPath() : string.Empty.AsPath();

            using var fileStream = new FileStream(destinationFile.ToString(), FileMode.Create);
            using var archive = new ZipArchive(fileStream, ZipArchiveMode.Update);
            sourceFolder.WalkThroughEntries(root, rootPath, EntryOptions.IncludeLoggingFolders,
                (parent, nodePath, entry) =>
                {
                    var fullEntryPath = entry.Path.GetFullPath();
                    var trimmedPath = fullEntryPath.TrimTrailingSlashes();
                    // Entry names always use '/' whatever the host separator, with both '/' and
                    // '\' mapped to it.
                    var normalizedNodePath = nodePath.ForceDirectorySeparator(PathSeparatorChar, ['/', '\\']);

                    if (excludedPathsSearch.TryGetValue(trimmedPath, out _))
                    {
                        // An excluded entry produces no node.
                        return null;
                    }

                    var node = new ArchiveNode(trimmedPath, normalizedNodePath);

                    if (!entry.IsFolder)
                    {
                        try
                        {
                            AddFileToExistingArchive(archive, node.PhysicalPath, node.NodePath);
                        }
                        catch (FileNotFoundException)
                        {
                            // A file that disappears while the folder is walked is left out
                            // instead of failing the whole archive.
                            return null;
                        }
                    }

                    return node;
                }, cancellationToken);
        }

        /// <summary>
        /// Add a file to a zip archive
        /// </summary>
        /// <param name="archive">The archive to add the file, cannot be null</param>
        /// <param name="filePath">The physical path of the file to add to the zip archive</param>
        /// <param name="entryName">The name of the file inside of the archive</param>
        /// <param name="compressionLevel">The compress level (default Fastest)</param>
        /// <exception cref="ArgumentNullException">Thrown when the archive is null</exception>
        private void AddFileToExistingArchive(ZipArchive archive, SystemPath filePath, SystemPath entryName, CompressionLevel compressionLevel = CompressionLevel.Fastest)
        {
            if (archive == null)
            {
                throw new ArgumentNullException(nameof(archive));
            }

            var fileInfo = new FileInfo(filePath.ToString());

            // The existence check does not rule out the file vanishing before it is read, so the
            // caller still catches FileNotFoundException.
            if (fileInfo.FullName.AsPath().FileExists())
            {
                archive.CreateEntryFromFile(fileInfo.FullName, entryName.ToString(), compressionLevel);
            }
        }

        /// <summary>
        /// The entity object that represent either a file or a folder inside of the archive
        /// </summary>
        /// <param name="physicalPath">The entity path on the physical disk</param>
        /// <param name="nodePath">The entity path on the archive</param>
        private class ArchiveNode(SystemPath physicalPath, SystemPath nodePath)
        {
            public SystemPath PhysicalPath { get; } = physicalPath;
            public SystemPath NodePath { get; } = nodePath;
        }
    }
}
