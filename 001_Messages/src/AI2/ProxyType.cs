/*
 * Proxy protocol; Http, value zero, is the default when unset.
 */
namespace Messages.AI2
{
    public enum ProxyType
    {
        Http = 0,
        Tcp,
    }
}
