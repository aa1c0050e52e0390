/*
 * Moves a directory tree by copying each file to the destination, recursing into subdirectories,
 * and deleting the source only when no Break occurred. When a destination file exists, an optional
 * callback chooses to replace it, skip it, stop the whole move, or keep both under a generated
 * copy name. The result carries the number of files copied across all levels and whether a Break
 * stopped the move.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AI.Common.PathUtils;
using static AI.Common.PathUtils.SystemPathTools;

namespace Utilities.Common
{
    public static class DirectoryHelper
    {
        public static async Task<MoveDirectoryResult> MoveDirectoryAsync(SystemPath sourcePath,
                                                                         SystemPath destinationPath,
                                                                         Func<SystemPath, Task<SaveConflictResolution>> resolutionCallback = null,
                                                                         CancellationToken cancellationToken = default)
        {
            bool isCancelled = false;
            int copiedCount = 0;

            CreateDirectoryIfNotExists(destinationPath);
            
            foreach (SystemPath file in EnumerateFiles(sourcePath, false))
            {
                string fileName = file.GetName();
                SystemPath destinationFile = destinationPath.Append(fileName);

                // Without a callback, or when the destination file does not exist, Default
                // applies. An existing name then gets a copy suffix, and nothing is overwritten.
                SaveConflictResolution conflictResolution = SaveConflictResolution.Default;

                if (resolutionCallback is not null && destinationFile.FileExists())
                    conflictResolution = await resolutionCallback.Invoke(destinationFile);

                switch (conflictResolution)
                {
                    case SaveConflictResolution.Replace:
                        file.CopyFile(destinationFile, true);
                        copiedCount++;
                        break;

                    case SaveConflictResolution.Break:
                        isCancelled = true;
                        break;

                    case SaveConflictResolution.Skip:
                        break;

                    default:
                        {
                            string fileExtension = file.GetExtension();
                            string fileWithoutExtension = file.GetNameWithoutExtension();
                            // Each pass feeds the previous candidate back into
                            // LocalizedObjectCopyText.Create until a free name is found. So
                            // "report" becomes "report (copy)", then "report (copy 2)", with the
                            // extension re-added and room left for it in the length limit.
                            while (destinationFile.FileExists())
                            {
                                fileWithoutExtension = LocalizedObjectCopyText.Create(fileWithoutExtension, 255 - fileExtension.Length);                      
                                destinationFile = destinationPath.Append(fileWithoutExtension + fileExtension);
                            }

                            file.CopyFile(destinationFile, false);

                            copiedCount++;
                            break;
                        }
                }

                // Cancellation is checked after each file, so the current copy completes. The
                // exception then leaves the source and every file already copied in place.
                cancellationToken.ThrowIfCancellationRequested();

                if (isCancelled)
                    break;
            }

            if (!isCancelled)
            {
                foreach (SystemPath folder in EnumerateDirectories(sourcePath))
                {
                    string folderName = folder.GetName();
                    SystemPath destinationFolder = destinationPath.Append(folderName);

                    // A Break in a subdirectory stops the remaining sibling folders. Through
                    // IsCancelled it also reaches every ancestor, so no level deletes its source.
                    var recursiveMoveReuslt = await MoveDirectoryAsync(folder, destinationFolder, resolutionCallback, cancellationToken);
                    copiedCount += recursiveMoveReuslt.Count;

                    if (recursiveMoveReuslt.IsCancelled)
                    {
                        isCancelled = true;
                        break;
                    }
                }
            }

            // After a Break the source stays, so files that were skipped or not reached are kept.
            if (!isCancelled)
                sourcePath.DeleteDirectory(true);

            return (copiedCount, isCancelled);
        }
    }
}
