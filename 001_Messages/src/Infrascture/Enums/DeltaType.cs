/*
 * Byte-backed kind of delta payload: Issue is 0, Statistic is 1.
 */
namespace Messages.Infrascture.Enums
{
    public enum DeltaType : byte
    {
        Issue,
        Statistic
    }
}
