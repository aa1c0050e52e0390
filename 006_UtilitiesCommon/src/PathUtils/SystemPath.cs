using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace AI.Common.PathUtils
{
    /// <summary>
    /// A file-system path as a value. Every member is safe on <c>default</c> and on
    /// <see cref="Empty"/>: checks give false and path operations give an empty path.
    /// </summary>
    public readonly struct SystemPath : IEquatable<SystemPath>
    {
        private static readonly char[] Separators = { '/', '\\' };

        private readonly string _path;

        public SystemPath(string path)
        {
            _path = path ?? string.Empty;
        }

        public static readonly SystemPath Empty = new(string.Empty);

        private string Value => _path ?? string.Empty;

        public static SystemPath GetExecutingPath() => (Assembly.GetEntryAssembly()?.Location ?? Environment.ProcessPath).AsPath();

        public static SystemPath GetExecutingDirectory() => AppContext.BaseDirectory.AsPath();

        public static SystemPath GetCurrentDirectory() => Directory.GetCurrentDirectory().AsPath();

        public static SystemPath CreateRandomTempDirectory() => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()).AsPath().CreateDirectoryIfNotExists();

        /// <summary>
        /// Replaces every invalid character of a file name by '_'; without a custom set the
        /// platform's invalid file-name characters are used.
        /// </summary>
        public static string EscapeFileName(string fileName, char[] invalidChars = null)
        {
            if (string.IsNullOrEmpty(fileName))
                return string.Empty;

            var invalid = invalidChars ?? Path.GetInvalidFileNameChars();
            return new string(fileName.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        // Checks

        public bool IsEmpty() => Value.Length == 0;

        public bool IsValid() => !IsEmpty() && Value.IndexOfAny(Path.GetInvalidPathChars()) < 0;

        /// <summary>
        /// The state is read from the disk on every call, so useCache changes nothing.
        /// </summary>
        public bool Exists(bool useCache = true) => Exists(out _, useCache);

        public bool Exists(out bool isDirectory, bool useCache = true)
        {
            isDirectory = DirectoryExists();
            return isDirectory || FileExists();
        }

        public bool FileExists() => !IsEmpty() && File.Exists(Value);

        public bool DirectoryExists() => !IsEmpty() && Directory.Exists(Value);

        public bool IsFileReadable()
        {
            if (!FileExists())
                return false;

            try
            {
                using var stream = File.OpenRead(Value);
                return true;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Read from the permission bits: the owner's read and write bits outside Windows, the
        /// read-only attribute on Windows.
        /// </summary>
        public bool IsFileReadableAndWritable()
        {
            if (!FileExists())
                return false;

            if (OperatingSystem.IsWindows())
                return !new FileInfo(Value).IsReadOnly;

            const UnixFileMode readWrite = UnixFileMode.UserRead | UnixFileMode.UserWrite;
            return (File.GetUnixFileMode(Value) & readWrite) == readWrite;
        }

        public bool EndsWithTrailingSlash() => Value.Length > 0 && Separators.Contains(Value[^1]);

        // Path operations

        public SystemPath GetFullPath() => IsEmpty() ? Empty : Path.GetFullPath(Value).AsPath();

        public SystemPath Append(string path) => Path.Join(Value, path).AsPath();

        public SystemPath Append(SystemPath path) => Append(path.Value);

        public SystemPath Append(params string[] paths) => paths.Aggregate(this, (current, path) => current.Append(path));

        /// <summary>
        /// Like Path.Combine: a rooted part replaces what comes before it.
        /// </summary>
        public SystemPath Combine(string path) => Path.Combine(Value, path ?? string.Empty).AsPath();

        public SystemPath EnsureTrailingSlash() => IsEmpty() || EndsWithTrailingSlash() ? this : (Value + Path.DirectorySeparatorChar).AsPath();

        /// <summary>
        /// Removes every trailing separator; a root such as "/" stays as it is.
        /// </summary>
        public SystemPath TrimTrailingSlashes()
        {
            var trimmed = Value.TrimEnd(Separators);
            return trimmed.Length == 0 ? this : trimmed.AsPath();
        }

        public SystemPath CutLastTrailingSlash() => EndsWithTrailingSlash() && Value.Length > 1 ? Value[..^1].AsPath() : this;

        public SystemPath CutFirstLeadingSlash() => Value.Length > 0 && Separators.Contains(Value[0]) ? Value[1..].AsPath() : this;

        public SystemPath TrimStartCurrentDirectoryNotation()
        {
            var value = Value;
            while (value.Length > 1 && value[0] == '.' && Separators.Contains(value[1]))
                value = value[2..];

            return value.AsPath();
        }

        /// <summary>
        /// Replaces each of the given separators (by default '/' and '\') by one separator.
        /// </summary>
        public SystemPath ForceDirectorySeparator(char separator = '/', char[] separators = null)
        {
            var replaced = separators ?? Separators;
            return new string(Value.Select(c => replaced.Contains(c) ? separator : c).ToArray()).AsPath();
        }

        /// <summary>
        /// Replaces each of the given separators by '/'.
        /// </summary>
        public SystemPath ForceDirectorySeparator(char[] separators) => ForceDirectorySeparator('/', separators);

        /// <summary>
        /// Moves the path from one root to another: a path that starts with oldRoot gets newRoot in
        /// its place; any other path stays as it is.
        /// </summary>
        public SystemPath Rebase(SystemPath oldRoot, SystemPath newRoot)
        {
            var root = oldRoot.TrimTrailingSlashes().Value;
            if (root.Length == 0 || !Value.StartsWith(root, StringComparison.Ordinal))
                return this;

            var rest = Value[root.Length..];
            if (rest.Length > 0 && !Separators.Contains(rest[0]))
                return this;

            return (newRoot.TrimTrailingSlashes().Value + rest).AsPath();
        }

        /// <summary>
        /// The path with '/' as its only separator.
        /// </summary>
        public SystemPath ToStandard() => ForceDirectorySeparator();

        public SystemPath GetStandardPath() => ToStandard();

        /// <summary>
        /// Escapes every part of the path as a file name, keeping the separators.
        /// </summary>
        public SystemPath EscapePath(char[] invalidChars = null)
        {
            var invalid = invalidChars ?? Path.GetInvalidPathChars();
            var parts = Value.Split(Separators);
            var separators = Value.Where(c => Separators.Contains(c)).ToArray();
            var escaped = EscapeFileName(parts[0], invalid);
            for (var i = 1; i < parts.Length; i++)
                escaped += separators[i - 1] + EscapeFileName(parts[i], invalid);

            return escaped.AsPath();
        }

        public string GetName() => Path.GetFileName(TrimTrailingSlashes().Value);

        public string GetFileName() => Path.GetFileName(Value);

        public string GetExtension() => Path.GetExtension(Value);

        public string GetNameWithoutExtension() => Path.GetFileNameWithoutExtension(TrimTrailingSlashes().Value);

        public SystemPath GetDirectoryPath() => (IsEmpty() ? null : Path.GetDirectoryName(TrimTrailingSlashes().Value)).AsPath();

        /// <summary>
        /// The folder part of the path, with its trailing separator.
        /// </summary>
        public SystemPath GetDirectoryName() => GetDirectoryPath().EnsureTrailingSlash();

        public FileInfo GetFileInfo() => new(Value);

        public DirectoryInfo GetDirectoryInfo() => new(Value);

        public DirectoryInfo ToDirectoryInfo() => GetDirectoryInfo();

        // File system

        public SystemPath CreateDirectoryIfNotExists()
        {
            if (!IsEmpty())
                Directory.CreateDirectory(Value);

            return this;
        }

        public SystemPath CreateDirectory() => CreateDirectoryIfNotExists();

        public IEnumerable<SystemPath> EnumerateFiles(bool recursive = false, CancellationToken token = default)
            => Enumerate(Directory.EnumerateFiles, recursive, token);

        public IEnumerable<SystemPath> EnumerateDirectories(bool recursive = false, CancellationToken token = default)
            => Enumerate(Directory.EnumerateDirectories, recursive, token);

        /// <summary>
        /// The names of the folder's entries, folders with a trailing separator.
        /// </summary>
        public IEnumerable<string> GetContentsFileNames()
        {
            if (!DirectoryExists())
                yield break;

            foreach (var entry in new DirectoryInfo(Value).EnumerateFileSystemInfos())
                yield return entry is DirectoryInfo ? entry.Name + Path.DirectorySeparatorChar : entry.Name;
        }

        private IEnumerable<SystemPath> Enumerate(Func<string, string, SearchOption, IEnumerable<string>> enumerate, bool recursive, CancellationToken token)
        {
            if (!DirectoryExists())
                yield break;

            foreach (var path in enumerate(Value, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                token.ThrowIfCancellationRequested();
                yield return path.AsPath();
            }
        }

        public Task<string> ReadAllTextAsync(CancellationToken cancellationToken = default) => File.ReadAllTextAsync(Value, cancellationToken);

        public Task WriteAllTextAsync(string text, CancellationToken cancellationToken = default) => File.WriteAllTextAsync(Value, text, cancellationToken);

        public void WriteAllText(string text) => File.WriteAllText(Value, text);

        public void CopyFile(SystemPath destination, bool overwrite) => File.Copy(Value, destination.Value, overwrite);

        public void MoveFile(SystemPath destination, bool overwrite = false) => File.Move(Value, destination.Value, overwrite);

        public void DeleteDirectory(bool recursive)
        {
            if (DirectoryExists())
                Directory.Delete(Value, recursive);
        }

        /// <summary>
        /// Deletes the file or folder; a failure gives false instead of an exception.
        /// </summary>
        public bool TryDelete(bool recursive = true)
        {
            try
            {
                if (DirectoryExists())
                    Directory.Delete(Value, recursive);
                else if (FileExists())
                    File.Delete(Value);

                return true;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                return false;
            }
        }

        public ZipArchive OpenZipFile(ZipArchiveMode mode) => ZipFile.Open(Value, mode);

        /// <summary>
        /// Sets the permission bits outside Windows; on Windows it does nothing.
        /// </summary>
        public void SetUnixFileMode(int mode)
        {
            if (!OperatingSystem.IsWindows())
                File.SetUnixFileMode(Value, (UnixFileMode)mode);
        }

        // Value semantics

        public override string ToString() => Value;

        public bool Equals(SystemPath other) => string.Equals(Value, other.Value, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is SystemPath other && Equals(other);

        public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Value);

        public static bool operator ==(SystemPath left, SystemPath right) => left.Equals(right);

        public static bool operator !=(SystemPath left, SystemPath right) => !left.Equals(right);

        public static implicit operator string(SystemPath path) => path.Value;
    }
}
