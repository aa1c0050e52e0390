/*
 * Byte-sized kind of delta content: Issue (0) or Statistic (1).
 */
namespace Messages.Infrastructure.Enums
{
    public enum DeltaType : byte
    {
        Issue,
        Statistic
    }
}
