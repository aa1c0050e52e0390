/*
 * Byte-backed node operations numbered 0 (Add) through 3 (Remove).
 */
namespace Messages.Infrastructure.Enums
{
    public enum NodeOperation : byte
    {
        Add,
        Unzip,
        Decompile,
        Remove
    }
}
