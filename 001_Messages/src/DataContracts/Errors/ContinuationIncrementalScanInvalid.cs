/*
 * Error with no data: any two instances are equal by type alone. It overrides UseLocalization to
 * true, and that value is kept out of both JSON and MessagePack output.
 */
using Messages.DataContracts.Errors.Abstract;
using MessagePack;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public sealed class ContinuationIncrementalScanInvalid : ErrorBase, System.IEquatable<ErrorBase>
    {
        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            return other is ContinuationIncrementalScanInvalid;
        }

        [JsonIgnore]
        [IgnoreMember]
        public override bool UseLocalization => true;
    }
}
