/*
 * Gives JDK-related error messages a helper that fills the %bit% token with the bitness of the
 * operating system.
 */
using MessagePack;
using System;

namespace Messages.DataContracts.Errors.Abstract
{
    [MessagePackObject]
    public abstract class JdkErrorMessageBase : ErrorBase
    {
        /// <summary>
        /// Example: "jdk-%bit%" becomes "jdk-64" on a 64-bit OS, even when the process is 32-bit.
        /// Null or empty input is returned unchanged.
        /// </summary>
        protected string ConvertBit(string content)
        {
            if (String.IsNullOrEmpty(content))
            {
                return content;
            }

            string bits = Environment.Is64BitOperatingSystem ? "64" : "32";
            return content.Replace("%bit%", bits);
        }
    }
}
