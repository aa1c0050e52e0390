/*
 * Byte-backed authentication scheme; Unknown=0 is what an unset field holds.
 */
namespace Messages.TrackerContracts
{
    public enum AuthType : byte
    {
        Unknown,
        Basic,
        OAuth1A
    }
}
