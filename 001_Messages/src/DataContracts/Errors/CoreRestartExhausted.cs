using AI.Common;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// This is raised if core is restarted repeatedly for certain number of times and hence scan is stopped
    /// This error is independent from the error raised from core during scan
    /// </summary>
    [MessagePackObject]
    public sealed class CoreRestartExhausted : ErrorBase, System.IEquatable<ErrorBase>
    {
        /// <summary>
        /// Only the app type identifies this error, so restarts of the same core type compare
        /// equal.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public CoreRestartExhausted(ScanAppType appType)
        {
            AppType = appType;
        }

        [Key("appType")]
        [JsonProperty("AppType")]
        public ScanAppType AppType { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;
        
        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());
            // The enum is cast to int so both hash paths see the same numeric value.
            return hashCode.Add((int)AppType);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            return other is CoreRestartExhausted coreRestartExhausted
                   && AppType == coreRestartExhausted.AppType;
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // Keep this in step with GetHashCode, which mixes in the same (int)AppType after the
            // base value.
            return base.ComputeHash(computer).Add((int)AppType);
        }
    }
}
