using System.IO;
using System.Text.RegularExpressions;
using AI.Common.PathUtils;

namespace Utilities.Common.FileSystemHelpers
{
    public static class PathEx
    {
        /// <summary>
        /// The absolute path; for a folder with its trailing separator.
        /// </summary>
        public static string GetFullPath(string path, bool isDirectory)
        {
            var fullPath = Path.GetFullPath(path).AsPath();
            return isDirectory ? fullPath.EnsureTrailingSlash() : fullPath;
        }

        /// <summary>
        /// Turns a wildcard ('*' any run, '?' one character) into a regex over a whole full path.
        /// No pattern gives no regex, which matches every file.
        /// </summary>
        public static Regex WildcardToRegex(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                return null;

            var body = Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".");
            return new Regex($"^(.*[/\\\\])?{body}$", RegexOptions.IgnoreCase);
        }
    }
}
