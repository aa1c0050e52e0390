/*
 * Reads server URL and access-token flags from command-line arguments into static properties
 * shared across the process. It also reports whether the set-settings command is present and
 * whether both connection flags were given.
 */
using System.Linq;
using Utilities.Common.Extensions;

namespace AI.Cli.Shell
{
    internal static class SetSettingsCommandParameters
    {
        /// <summary>
        ///     Url of server
        /// </summary>
        public static string ServerUrl { get; set; }
        /// <summary>
        ///     Access token
        /// </summary>
        public static string AccessToken { get; set; }

        public static void Load(string[] args) {
            if (args == null || !args.Any()) {
                return;
            }

            for (int i = 0; i < args.Length; i++) {
                string key = GetItem(i, args);

                if (key.Equals("-u", System.StringComparison.OrdinalIgnoreCase)) {
                    ServerUrl = GetItem(++i, args);
                }

                if (key.Equals("-t", System.StringComparison.OrdinalIgnoreCase)) {
                    AccessToken = GetItem(++i, args);
                }
            }
        }

        public static bool CommandIsSet(string[] args) {
            if (args.IsNullOrEmpty()) {
                return false;
            }

            return args.Any(x => x == "--set-settings");
        }

        public static bool IsConnectionSettingsSet(string[] args) {
            return args.IsNullOrEmpty()
                ? false
                : args.Any(x => x == "-t") && args.Any(x => x == "-u");
        }

        /// <summary>
        /// An out-of-range index returns an empty string instead of throwing.
        /// </summary>
        private static string GetItem(int index, string[] array) => 
            array.Length > index ? array[index] : string.Empty;
    }
}
