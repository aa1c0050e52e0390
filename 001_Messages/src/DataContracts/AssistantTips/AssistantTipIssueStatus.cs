/*
 * Byte status of an assistant tip on an issue; None (0) is the default.
 */
namespace Messages.DataContracts.AssistantTips
{
    public enum AssistantTipIssueStatus : byte
    {
        None = 0,

        Applied = 1,

        Rejected = 2
    }
}
