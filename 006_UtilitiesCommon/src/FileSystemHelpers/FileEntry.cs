/*
 * Immutable value pairing a full path and a second path with a long time, all set once by the
 * constructor.
 */
using System.IO.Compression;
using Utilities.Common;

namespace Utilities.Common.FileSystemHelpers
{
    public readonly struct FileEntry
    {
        /// <summary>
        /// Stores the arguments unchanged, so null or empty paths are accepted.
        /// </summary>
        public FileEntry(string fullPath, string newNodePath, long time)
        {
            FullPath = fullPath;
            NewNodePath = newNodePath;
            Time = time;
        }

        public string FullPath { get; }

        public string NewNodePath { get; }

        public long Time { get; }
    }
}
