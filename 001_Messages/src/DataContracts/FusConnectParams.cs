/*
 * Carries three connection strings that MessagePack writes as an array, so keys 0, 1 and 2 fix
 * their order on the wire.
 */
using MessagePack;

namespace Messages.DataContracts
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class FusConnectParams
    {
        [Key(0)]
        public string InstanceId { get; set; }

        [Key(1)]
        public string FlusLicenseHash { get; set; }

        [Key(2)]
        public string Host { get; set; }
    }
}
