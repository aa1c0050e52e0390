/*
 * Byte-backed kinds of delta event: Scan (0) or IssueState (1).
 */
namespace Messages.Infrastructure.Enums
{
    public enum DeltaEventType : byte
    {
        Scan,
        IssueState
    }
}
