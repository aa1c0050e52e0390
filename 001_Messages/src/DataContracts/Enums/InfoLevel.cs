/*
 * Byte information levels from Unknown (0) up to High (3).
 */
namespace Messages.DataContracts.Enums
{
    public enum InfoLevel : byte
    {
        Unknown = 0, 
        Low = 1,
        Medium = 2,
        High = 3
    }
}
