using Utilities.Common;

namespace AI.Common
{
    /// <summary>
    /// Adds text to a hash so that the same finding hashes alike on every platform.
    /// </summary>
    public static class HashCodeComputerExtensions
    {
        /// <summary>
        /// Adds a path with '/' as its only separator.
        /// </summary>
        public static HashCodeComputer AddFilePath(this HashCodeComputer computer, string path)
        {
            return computer.Add(path?.Replace('\\', '/'));
        }

        /// <summary>
        /// Adds a text with its line breaks written as "\n".
        /// </summary>
        public static HashCodeComputer AddUnixLinesSeparator(this HashCodeComputer computer, string text)
        {
            return computer.Add(text?.Replace("\r\n", "\n").Replace('\r', '\n'));
        }
    }
}
