/*
 * Byte-sized direction of status synchronization: to or from Enterprise.
 */
namespace Messages.Enterprise
{
    public enum StatusesSynchronizationType : byte
    {
        ToEnterprise,
        FromEnterprise,
    }
}
