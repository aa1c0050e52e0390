/*
 * Declares zip packing of a single file or a folder, and unpacking of an archive into a folder,
 * either from an archive file or from an open ZipArchive.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Threading;
using AI.Common.PathUtils;

namespace Utilities.Common.Compression
{
    /// <summary>
    /// Packs files and folders into zip archives and unpacks them.
    /// </summary>
    public interface ICompressor
    {
        void CompressFile(SystemPath sourceFile, SystemPath destinationFile);

        void CompressFolder(SystemPath sourceFolder, SystemPath destinationFile, bool includeRootDirectory = false);

        /// <summary>
        /// The only compression overload that takes excluded paths and a cancellation token, and
        /// here includeRootDirectory has no default.
        /// </summary>
        void CompressFolder(SystemPath sourceFolder, SystemPath destinationFile, IReadOnlyCollection<SystemPath> excludedPaths, bool includeRootDirectory, CancellationToken cancellationToken);

        /// <summary>
        /// The progress callback is optional and receives an int on each report.
        /// </summary>
        void DecompressFolder(SystemPath sourceFile, SystemPath destinationFolder, CancellationToken cancellationToken, Action<int> unpackProgress = null);

        void DecompressFolder(ZipArchive archive, SystemPath destinationFolder, CancellationToken cancellationToken, Action<int> unpackProgress = null);
    }
}
