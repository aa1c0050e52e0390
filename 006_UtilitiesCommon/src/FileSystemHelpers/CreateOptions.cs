using System;

namespace Utilities.Common.FileSystemHelpers
{
    /// <summary>
    /// The optional fields of a FileSystemItem to fill; Depth and PhysicalPath are always filled.
    /// </summary>
    [Flags]
    public enum CreateOptions
    {
        None = 0,
        CreationTime = 1,
        LastAccessTime = 2,
        LastWriteTime = 4,
        FileSize = 8,
        Name = 16,
        Parent = 32,
    }
}
