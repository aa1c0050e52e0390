/*
 * Direction of status synchronization with Enterprise: to it (0) or from it (1).
 */
namespace Messages.Enterprise
{
    public enum StatusesSynchronizationType : byte
    {
        ToEnterprise,
        FromEnterprise
    }
}
