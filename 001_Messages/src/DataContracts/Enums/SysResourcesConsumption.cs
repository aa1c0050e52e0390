/*
 * Byte resource consumption setting with two levels; Low (0) is the default.
 */
namespace Messages.DataContracts.Enums
{
    public enum SysResourcesConsumption : byte
    {
        Low = 0,
        High = 1
    }
}
