/*
 * Named extension type codes for typeless and LZ4-compressed MessagePack payloads.
 */
namespace Utilities.Serialization.MessagePack.Extensions;

public static class MessagePackExtensionTypeCodes
{
    public const sbyte TypelessFormatter = 100;
    public const sbyte Lz4BlockArray = 98;
    public const sbyte Lz4Block = 99;
}
