/*
 * Byte application platforms numbered 0 to 4; PHP (0) is the default.
 */
namespace Messages.DataContracts.Enums
{
    public enum AppType : byte
    {
        PHP = 0,
        Java = 1,
        NET = 2,
        ERP = 3,
        Binary = 4
    }
}
