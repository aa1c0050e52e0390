/*
 * Wraps one ScanError in an immutable MessagePack message. The value is set once in the
 * constructor and written at array index 0.
 */
using MessagePack;
using Messages.DataContracts.ScanError.Abstract;

namespace Messages.Infrastructure.Autocheck
{
    [MessagePackObject]
    public sealed class AutocheckErrorDetectedInfo
    {
        [SerializationConstructor]
        public AutocheckErrorDetectedInfo(ScanError error)
        {
            Error = error;
        }

        [Key(0)]
        public ScanError Error { get; }
    }
}
