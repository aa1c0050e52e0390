/*
 * Each byte member is a distinct bit, so OR-ing 1 and 2 gives 3.
 */
namespace Messages.AI3.Enums;

public enum NodeDtoAddType : byte
{
    DecompiledData = 0b_0000_0001,
    UnpackedData   = 0b_0000_0010
}
