/*
 * MessagePack extension type codes 98, 99 and 100. They sit in the non-negative range the format
 * leaves to applications, and the code decides how an ext payload is read back.
 */
#region Usings

using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

#endregion

namespace Messages.Extensions
{
	public static class MessagePackExtensionTypeCodes
	{
        public const sbyte Lz4BlockArray = 98;
        public const sbyte Lz4Block = 99;
        public const sbyte TypelessFormatter = 100;
	}
}
