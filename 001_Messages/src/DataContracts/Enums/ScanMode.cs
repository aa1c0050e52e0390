/*
 * Scan modes numbered 0 to 3, with Unknown set far apart at 999.
 */
namespace Messages.DataContracts.Enums
{
    public enum ScanMode
    {
        FromEntryPoint = 0,
        FromPublicProtected = 1,
        Taint = 2,
        FromRootFunction = 3, 
        Unknown = 999
    }
}
