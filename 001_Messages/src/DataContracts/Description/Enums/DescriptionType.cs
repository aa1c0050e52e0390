/*
 * Byte kinds of description source; None is 0, the default.
 */
namespace Messages.DataContracts.Description.Enums
{
    public enum DescriptionType : byte
    {
        None = 0,
        Core = 1,
        PatternMatching = 2,
        Configuration = 3,
        Fingerprint = 4
    }
}
