/*
 * Byte-backed delta categories: Issue (0) is the default, Statistic is 1.
 */
namespace Messages.Infrastructure.Enums
{
    public enum DeltaType : byte
    {
        Issue,
        Statistic
    }
}
