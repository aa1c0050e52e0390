/*
 * Wraps one BlackBoxSettings in a struct at MessagePack key 0. A default instance has BlackBox
 * null.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings.Settings;

namespace Messages.Infrastructure.Scan.Settings
{
    [MessagePackObject]
    public struct BlackBoxDecryptedInfo
    {
        public BlackBoxDecryptedInfo(BlackBoxSettings blackBox)
        {
            BlackBox = blackBox;
        }

        [Key(0)]
        public BlackBoxSettings BlackBox { get; }
    }
}
