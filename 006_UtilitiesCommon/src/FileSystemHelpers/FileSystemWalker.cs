namespace Utilities.Common.FileSystemHelpers
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Text.RegularExpressions;
	using System.Threading;
	using Microsoft.Win32.SafeHandles;
	using Utilities.Common.Extensions;
	using Directory = System.IO.Directory;
	using File = System.IO.File;

	/// <summary>
	/// Class FileSystemWalker.
	/// </summary>
	public static partial class FileSystemWalker
	{
		/// <summary>
		/// Class WIN32_FIND_DATA.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		[BestFitMapping(false)]
		private struct WIN32_FIND_DATA
		{
			/// <summary>
			/// The dw file attributes
			/// </summary>
			internal int dwFileAttributes;

			/// <summary>
			/// The ft creation time
			/// </summary>
			internal FILETIME ftCreationTime;

			/// <summary>
			/// The ft last access time
			/// </summary>
			internal FILETIME ftLastAccessTime;

			/// <summary>
			/// The ft last write time
			/// </summary>
			internal FILETIME ftLastWriteTime;

			/// <summary>
			/// The n file size high
			/// </summary>
			internal int nFileSizeHigh;

			/// <summary>
			/// The n file size low
			/// </summary>
			internal int nFileSizeLow;

			/// <summary>
			/// The file_attribute_directory
			/// </summary>
			private const int FILE_ATTRIBUTE_DIRECTORY = 0x00000010;

			/// <summary>
			/// The dw reserved0
			/// </summary>
			internal int dwReserved0;

			/// <summary>
			/// The dw reserved1
			/// </summary>
			internal int dwReserved1;

			/// <summary>
			/// The c file name
			/// </summary>
			private fh _cFileName;

			/// <summary>
			/// Fixed buffer of 14 characters.
			/// </summary>
			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Size = 28)]
			public struct fi
			{
				/// <summary>
				/// The fixed element field
				/// </summary>
				public char FixedElementField;
			}

			/// <summary>
			/// The c alternate file name
			/// </summary>
			private fi _cAlternateFileName;

			/// <summary>
			/// Fixed buffer of 260 characters.
			/// </summary>
			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Size = 520)]
			public struct fh
			{
				/// <summary>
				/// The fixed element field
				/// </summary>
				public char FixedElementField;
			}

			/// <summary>
			/// Gets the c file name.
			/// </summary>
			/// <value>The c file name.</value>
			internal unsafe string cFileName
			{
				get
				{
					fixed (char* c = &this._cFileName.FixedElementField)
					{
						return new string(c);
					}
				}
			}

			/// <summary>
			/// Gets a value indicating whether this instance is relative directory.
			/// </summary>
			/// <value><c>true</c> if this instance is relative directory; otherwise, <c>false</c>.</value>
			internal unsafe bool IsRelativeDirectory
			{
				get
				{
					fixed (char* c = &this._cFileName.FixedElementField)
					{
						if (*c != '.')
						{
							return false;
						}

						// Only exactly "." or ".." count. Names such as ".git" or "..x" return
						// false.
						char c2 = c[1];
						if (c2 == '\0' || (c2 == '.' && c[2] == '\0'))
						{
							return true;
						}

						return false;
					}
				}
			}

			/// <summary>
			/// Gets a value indicating whether this instance is file.
			/// </summary>
			/// <value><c>true</c> if this instance is file; otherwise, <c>false</c>.</value>
			internal bool IsFile => (this.dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) == 0;

			/// <summary>
			/// Gets a value indicating whether this instance is normal directory.
			/// </summary>
			/// <value><c>true</c> if this instance is normal directory; otherwise, <c>false</c>.</value>
			internal bool IsNormalDirectory
			{
				get
				{
					if ((this.dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) != 0)
					{
						return !this.IsRelativeDirectory;
					}

					return false;
				}
			}
		}

		/// <summary>
		/// Converts to unixtimestamp.
		/// </summary>
		/// <param name="time">The time.</param>
		/// <returns>long.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static long FILETIMEToUnixTimeStamp(FILETIME time)
		{
			// Casting each half through uint stops sign extension. For example, high 1 and low -1
			// (0xFFFFFFFF) give 4294967296 + 4294967295 = 8589934591.
			long high = (uint)time.dwHighDateTime;
			ulong low = (uint)time.dwLowDateTime;

			return (high << 32) + (long)low;
		}

		/// <summary>
		/// FILETIMEs to date time UTC.
		/// </summary>
		/// <param name="time">The time.</param>
		/// <returns>DateTime.</returns>
		private static DateTime FILETIMEToDateTimeUtc(FILETIME time)
		{
			long high = (uint)time.dwHighDateTime;
			ulong low = (uint)time.dwLowDateTime;
			// DateTime.FromFileTimeUtc throws ArgumentOutOfRangeException when the combined value
			// is negative or past DateTime.MaxValue. A high half with its top bit set shifts into
			// a negative long.
			return DateTime.FromFileTimeUtc((high << 32) + (uint)low);
		}

		/// <summary>
		/// Gets the size of the file.
		/// </summary>
		/// <param name="high">The high.</param>
		/// <param name="low">The low.</param>
		/// <returns>long.</returns>
		private static long GetFileSize(int high, int low) => (uint)low + ((uint)high * 4294967296L);

		/// <summary>
		/// The invalid handle value
		/// </summary>
		private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		/// <summary>
		/// Enumerates the entries ex.
		/// </summary>
		/// <param name="physicalPath">The physical path.</param>
		/// <param name="depthLimit">The depth limit.</param>
		/// <param name="options">The options.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>IEnumerable&lt;FileSystemItem&gt;.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static IEnumerable<FileSystemItem> EnumerateEntriesEx(string physicalPath, int depthLimit = -1, CreateOptions options = CreateOptions.None, CancellationToken cancellationToken = default)
		{
			FileSystemItem info = GetInfo(physicalPath, options);

			// If GetInfo returns no PhysicalPath, the sequence ends empty instead of throwing.
			if (string.IsNullOrEmpty(info.PhysicalPath))
			{
				yield break;
			}

			// kernel32 is there on Windows only; elsewhere the managed API walks the same entries.
			IEnumerable<FileSystemItem> items = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
				? EnumerateEntriesExNonParallel(info, 0, depthLimit, options, cancellationToken)
				: EnumerateEntriesExManaged(info, 0, depthLimit, options, cancellationToken);
			foreach (FileSystemItem item in items)
			{
				yield return item;
			}
		}

		/// <summary>
		/// Enumerates the entries ex non parallel.
		/// </summary>
		/// <param name="root">The root.</param>
		/// <param name="depth">The depth.</param>
		/// <param name="depthLimit">The depth limit.</param>
		/// <param name="options">The options.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>IEnumerable&lt;FileSystemItem&gt;.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static IEnumerable<FileSystemItem> EnumerateEntriesExNonParallel(FileSystemItem root, int depth, int depthLimit, CreateOptions options, CancellationToken cancellationToken)
		{
			// A parent equal to a default item means there is no parent, so the first entry read
			// gets a null Parent. The bool result is dropped; callers test item.PhysicalPath
			// against default instead.
			void AddFileSystemItem(WIN32_FIND_DATAW data, FileSystemItem parent, out bool isFolder, out FileSystemItem item, int childDepth = default)
			{
				TryCreateFileSystemItem(
					root.PhysicalPath,
					data,
					childDepth,
					out item,
					out isFolder,
					options,
					!EqualityComparer<FileSystemItem>.Default.Equals(parent, new FileSystemItem())
						? parent.PhysicalPath
						: null);
			}

			// Starts invalid so the finally block only closes a handle that was really opened. In
			// an iterator the finally block also runs when the consumer disposes early, as when
			// breaking out of foreach.
			IntPtr findHandle = INVALID_HANDLE_VALUE;
			try
			{
				// A depthLimit of zero or less means no limit. The check is on the call's own
				// depth, while entries are tagged childDepth. With depthLimit 2, the call at depth
				// 2 still yields items with Depth 3; only the call at depth 3 stops.
				if ((depthLimit > 0) && (depth > depthLimit))
				{
					yield break;
				}

				cancellationToken.ThrowIfCancellationRequested();
				string path = PathEx.GetFullPath(root.PhysicalPath, true);

				findHandle = FindFirstFileW((string)path.AsPath().Combine("*"), out WIN32_FIND_DATAW findData);

				// A path that is missing or cannot be opened yields nothing and raises no error.
				if (findHandle == INVALID_HANDLE_VALUE)
				{
					yield break;
				}

				AddFileSystemItem(findData, new FileSystemItem(), out bool isFolder, out FileSystemItem item);
				bool isSelfEntry = findData.cFileName == ".";
				// If the first entry is not "." or produced no item, the root is built from the
				// given path and the folder's own name at the current depth, with default times
				// and size.
				root = isSelfEntry && item.PhysicalPath != default
					? item
					: new FileSystemItem(depth, null, root.PhysicalPath, new DirectoryInfo(root.PhysicalPath).Name, default, default, default, default);
				yield return root;

				// If the "." entry is not a plain folder, the remaining entries are yielded at
				// Depth 0, with no descent and no "."/".." filtering.
				if (!isFolder && isSelfEntry)
				{
					while (FindNextFile(findHandle, out findData))
					{
						AddFileSystemItem(findData, root, out _, out item);
						yield return item;
					}

					yield break;
				}

				int childDepth = depth + 1;
				// A do-while loop, so the entry already in findData (the one yielded as root
				// above) is examined here too.
				do
				{
					cancellationToken.ThrowIfCancellationRequested();
					// Skipping these keeps the walk from recursing into the same folder or back
					// into its parent without end.
					if (findData.cFileName == "." || findData.cFileName == "..")
					{
						continue;
					}

					AddFileSystemItem(findData, root, out isFolder, out item, childDepth);
					// Reparse-point folders come back as a default item with isFolder false, so
					// they are neither yielded nor followed.
					if (item.PhysicalPath != default)
					{
						yield return item;
					}

					if (!isFolder)
					{
						continue;
					}

					// Depth-first: a folder's contents follow it before its next sibling. Each
					// level keeps its own find handle open until its loop ends, so the number of
					// open handles grows with depth.
					foreach (FileSystemItem resultItem in EnumerateEntriesExNonParallel(item, childDepth, depthLimit, options, cancellationToken))
					{
						yield return resultItem;
					}
				}
				while (FindNextFile(findHandle, out findData));
			}
			finally
			{
				if (findHandle != INVALID_HANDLE_VALUE)
				{
					FindClose(findHandle);
				}
			}
		}

		/// <summary>
		/// Tries the create file system item.
		/// </summary>
		/// <param name="root">The root.</param>
		/// <param name="data">The data.</param>
		/// <param name="depth">The depth.</param>
		/// <param name="item">The item.</param>
		/// <param name="isFolder">if set to <c>true</c> [is folder].</param>
		/// <param name="options">The options.</param>
		/// <param name="parent">The parent.</param>
		/// <returns><c>true</c> if the entry is a folder or a file, <c>false</c> otherwise.</returns>
		private static bool TryCreateFileSystemItem(string root, WIN32_FIND_DATAW data, int depth, out FileSystemItem item, out bool isFolder, CreateOptions options, string parent = null)
		{
			// Reparse-point folders count as neither folder nor wanted. Files that are reparse
			// points are still kept.
			isFolder = ((data.dwFileAttributes & FileAttributes.Directory) != 0 && (data.dwFileAttributes & FileAttributes.ReparsePoint) == 0);
			bool wantedResult = isFolder || ((data.dwFileAttributes & FileAttributes.Directory) == 0);
			item = default;

			if (!wantedResult)
			{
				return wantedResult;
			}

			// Each optional field is read only when its CreateOptions flag is set; otherwise it
			// stays default (DateTime.MinValue, 0 or null).
			DateTime creationTime = (options & CreateOptions.CreationTime) == CreateOptions.CreationTime ? FILETIMEToDateTimeUtc(data.ftCreationTime) : default;
			DateTime lastAccessTime = (options & CreateOptions.LastAccessTime) == CreateOptions.LastAccessTime ? FILETIMEToDateTimeUtc(data.ftLastAccessTime) : default;
			DateTime lastWriteTime = (options & CreateOptions.LastWriteTime) == CreateOptions.LastWriteTime ? FILETIMEToDateTimeUtc(data.ftLastWriteTime) : default;

			long fileSize = (options & CreateOptions.FileSize) == CreateOptions.FileSize ? GetFileSize(data.nFileSizeHigh, data.nFileSizeLow) : default;
			SystemPath fullPath = root.AsPath().Combine(data.cFileName);
			// Folders get a trailing separator, so a folder path differs from a file of the same
			// name and is a prefix of its children's paths.
			fullPath = isFolder ? fullPath.EnsureTrailingSlash() : fullPath;
			string fileName = (options & CreateOptions.Name) == CreateOptions.Name ? Path.GetFileName(data.cFileName) : null;
			string parentItem = (options & CreateOptions.Parent) == CreateOptions.Parent ? parent : null;
			// Depth and PhysicalPath are always filled, whatever the options.
			item = new FileSystemItem(depth, parentItem, (string)fullPath, fileName, creationTime, lastAccessTime, lastWriteTime, fileSize);
			return wantedResult;
		}

		/// <summary>
		/// Enumerates the entries.
		/// </summary>
		/// <param name="physicalPath">The physical path.</param>
		/// <param name="pattern">The pattern.</param>
		/// <param name="depthLimit">The depth limit.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>IEnumerable&lt;string&gt;.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static IEnumerable<string> EnumerateEntries(string physicalPath, string pattern = null, int depthLimit = -1, CancellationToken cancellationToken = default)
		{
			// On Windows the pattern becomes a Regex tested against each file's full path.
			// Elsewhere the wildcard goes to the Directory APIs, which match each entry's name.
			if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				Regex matcher = PathEx.WildcardToRegex(pattern);
				foreach (string item in EnumerateEntriesNonParallel(physicalPath, matcher, depth: 0, cancellationToken: cancellationToken, depthLimit: depthLimit))
				{
					yield return item;
				}
			}
			else
			{
				foreach (string item in EnumerateEntriesNonWindows(physicalPath, pattern ?? string.Empty, depth: 0, depthLimit: depthLimit, cancellationToken: cancellationToken))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Enumerates the entries non windows.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="pattern">The pattern.</param>
		/// <param name="depth">The depth.</param>
		/// <param name="depthLimit">The depth limit.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>IEnumerable&lt;System.String&gt;.</returns>
		public static IEnumerable<string> EnumerateEntriesNonWindows(string path, string pattern, int depth, int depthLimit, CancellationToken cancellationToken)
		{
			// Because of the pre-increment, the top call checks depth 1. With depthLimit 1, only
			// the top folder's files are listed. The Windows branch with the same limit also lists
			// files one folder down.
			if ((depthLimit > 0) && (++depth > depthLimit))
			{
				yield break;
			}

			cancellationToken.ThrowIfCancellationRequested();

			// The pattern filters file names only, so every subfolder is descended.
			// Folders are never yielded, and subfolder files come before this folder's own files.
			// The Directory APIs throw for a missing or unreadable folder, which ends the whole
			// walk.
			foreach (string item in Directory.EnumerateDirectories(path, "*", SearchOption.TopDirectoryOnly))
			{
				cancellationToken.ThrowIfCancellationRequested();
				foreach (string item2 in EnumerateEntriesNonWindows(item, pattern, depth, depthLimit, cancellationToken))
				{
					yield return item2;
				}
			}

			foreach (string item in Directory.EnumerateFiles(path, pattern, SearchOption.TopDirectoryOnly))
			{
				yield return item;
			}
		}

		/// <summary>
		/// Enumerates the entries non parallel.
		/// </summary>
		/// <param name="physicalPath">The physical path.</param>
		/// <param name="pattern">The pattern.</param>
		/// <param name="depth">The depth.</param>
		/// <param name="depthLimit">The depth limit.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>IEnumerable&lt;System.String&gt;.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static IEnumerable<string> EnumerateEntriesNonParallel(string physicalPath, Regex pattern, int depth, int depthLimit, CancellationToken cancellationToken)
		{
			IntPtr findHandle = INVALID_HANDLE_VALUE;

			try
			{
				if ((depthLimit > 0) && (depth > depthLimit))
				{
					yield break;
				}

				cancellationToken.ThrowIfCancellationRequested();
				string path = PathEx.GetFullPath(physicalPath, true);
				SystemPath root = path.AsPath();
				findHandle = FindFirstFileW((string)root.Combine("*"), out WIN32_FIND_DATAW findData);

				if (findHandle == INVALID_HANDLE_VALUE)
				{
					yield break;
				}

				do
				{
					cancellationToken.ThrowIfCancellationRequested();
					string physicalPathEntry = (string)root.Combine(findData.cFileName);
					bool isFile = (findData.dwFileAttributes & FileAttributes.Directory) == 0;
					bool isRelativeDirectory = findData.cFileName == "." || findData.cFileName == "..";
					bool isNormalDirectory = !isFile && !isRelativeDirectory;

					// A folder's contents are yielded right away, before later siblings. The
					// folder itself is never yielded.
					if (isNormalDirectory)
					{
						physicalPathEntry = (string)physicalPathEntry.AsPath().EnsureTrailingSlash();

						foreach (string item in EnumerateEntriesNonParallel(physicalPathEntry, pattern, depth + 1, depthLimit, cancellationToken))
						{
							yield return item;
						}
					}

					// In effect, only files are yielded. With a matcher, only files whose full
					// path matches are yielded; with no matcher, every file is.
					if (isRelativeDirectory || (((pattern != default)
						? !pattern.IsMatch(physicalPathEntry)
						: isNormalDirectory)) || !isFile)
					{
						continue;
					}

					yield return physicalPathEntry;
				}
				while (FindNextFile(findHandle, out findData));
			}
			finally
			{
				if (findHandle != INVALID_HANDLE_VALUE)
				{
					FindClose(findHandle);
				}
			}
		}

		/// <summary>
		/// Deletes the specified physical path.
		/// </summary>
		/// <param name="physicalPath">The physical path.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void Delete(string physicalPath, CancellationToken cancellationToken = default)
		{
			try
			{
				FileInfo fi = new FileInfo(physicalPath);
				// Refresh drops any cached state before Exists is read. FileInfo.Exists is false
				// for a folder, so folder paths take the else branch.
				fi.Refresh();
				if (fi.Exists)
				{
					// Clearing the attributes lets a read-only file be deleted. FileInfo.Delete
					// throws UnauthorizedAccessException on a read-only file.
					File.SetAttributes(physicalPath, FileAttributes.Normal);
					fi.Delete();
				}
				else
				{
					DeleteNonParallel(physicalPath, cancellationToken);
					DirectoryInfo di = new DirectoryInfo(physicalPath);
					di.Refresh();
					if (di.Exists)
					{
						di.Delete(true);
					}
				}
			}
			catch (Exception)
			{
				// A failure is swallowed when the path no longer exists afterwards, for example
				// when another process removed it meanwhile. It is rethrown only while the path is
				// still reported as existing.
				if (physicalPath.AsPath().Exists(false))
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Finds the first file w.
		/// </summary>
		/// <param name="lpFileName">Name of the lp file.</param>
		/// <param name="lpFindFileData">The lp find file data.</param>
		/// <returns>IntPtr.</returns>
		[DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr FindFirstFileW(string lpFileName, out WIN32_FIND_DATAW lpFindFileData);

		/// <summary>
		/// Class SafeFindHandle.
		/// Implements the <see cref="Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid" />.
		/// </summary>
		/// <seealso cref="Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid" />
		[System.Security.SecurityCritical]
		private sealed class SafeFindHandle : SafeHandleZeroOrMinusOneIsInvalid
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="SafeFindHandle"/> class.
			/// </summary>
			[System.Security.SecurityCritical]
			internal SafeFindHandle() : base(true)
			{
			}

			/// <summary>
			/// Releases the handle.
			/// </summary>
			/// <returns><c>true</c> if the handle was closed, <c>false</c> otherwise.</returns>
			[System.Security.SecurityCritical]
			protected override bool ReleaseHandle() => FindClose(this.handle);
		}

		/// <summary>
		/// A WIN32_FIND_DATA as returned by FindFirstFileW and FindNextFile.
		/// This structure matches the Windows WIN32_FIND_DATA structure.
		/// </summary>
		///
		/// <remarks>
		///   This struct is passed to native code.
		/// </remarks>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct WIN32_FIND_DATAW
		{
			/// <summary>
			/// The dw file attributes
			/// </summary>
			public FileAttributes dwFileAttributes;

			/// <summary>
			/// The ft creation time
			/// </summary>
			internal FILETIME ftCreationTime;

			/// <summary>
			/// The ft last access time
			/// </summary>
			internal FILETIME ftLastAccessTime;

			/// <summary>
			/// The ft last write time
			/// </summary>
			internal FILETIME ftLastWriteTime;

			/// <summary>
			/// The n file size high
			/// </summary>
			public int nFileSizeHigh;

			/// <summary>
			/// The n file size low
			/// </summary>
			public int nFileSizeLow;

			/// <summary>
			/// The dw reserved0
			/// </summary>
			public int dwReserved0;

			/// <summary>
			/// The dw reserved1
			/// </summary>
			public int dwReserved1;

			/// <summary>
			/// The file name.
			/// </summary>
			///
			/// <remarks>
			///   A file name is the last component of the file's path (which can be an
			///   absolute path).
			/// </remarks>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;

			/// <summary>
			/// The alternative (short) name of the file.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
			public string cAlternateFileName;
		}

		/// <summary>
		/// Finds the next file.
		/// </summary>
		/// <param name="hFindFile">The h find file.</param>
		/// <param name="lpFindFileData">The lp find file data.</param>
		/// <returns><c>true</c> if another entry was found, <c>false</c> otherwise.</returns>
		[DllImport("kernel32", CharSet = CharSet.Unicode)]
		private static extern bool FindNextFile(IntPtr hFindFile, out WIN32_FIND_DATAW lpFindFileData);

		/// <summary>
		/// Finds the close.
		/// </summary>
		/// <param name="hFindFile">The h find file.</param>
		/// <returns><c>true</c> if the handle was closed, <c>false</c> otherwise.</returns>
		[DllImport("kernel32")]
		private static extern bool FindClose(IntPtr hFindFile);

		/// <summary>
		/// Finds the first file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="data">The data.</param>
		/// <returns>SafeFindHandle.</returns>
		[DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true, BestFitMapping = false)]
		private static extern SafeFindHandle FindFirstFile(string fileName, ref WIN32_FIND_DATA data);
	}
}
