/*
 * Error carrying a core's exit code and core type, which both Newtonsoft.Json and MessagePack
 * build through one constructor. Equality, GetHashCode and ComputeHash each use the same two
 * fields on top of the base values, ExitCode first and then CoreType.
 */
using AI.Common;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public sealed class CoreCrushedError : ErrorBase, System.IEquatable<ErrorBase>
    {
        /// <summary>
        /// Both serializers create instances here, because ExitCode and CoreType are get-only and
        /// have no other place to be set.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public CoreCrushedError(int exitCode, string coreType)
        {
            ExitCode = exitCode;
            CoreType = coreType;
        }

        [Key("exitCode")]
        [JsonProperty("ExitCode")]
        public int ExitCode { get; }

        [Key("coreType")]
        [JsonProperty("CoreType")]        
        public string CoreType { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <summary>
        /// Localization is on only when CoreType holds text; otherwise the {coreType} substitution
        /// below would have nothing readable to insert.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool UseLocalization => !CoreType.IsNullOrWhiteSpace();

        /// <summary>
        /// Example: the template "Core {coreType} stopped" with CoreType "Scanner" gives "Core
        /// Scanner stopped"; ExitCode never appears in the text.
        /// </summary>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
        {
            return message.Replace("{coreType}", CoreType);
        }

        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());
            hashCode = hashCode.Add(ExitCode);
            return hashCode.Add(CoreType);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Matches only another CoreCrushedError; null or any other error type fails the type
            // pattern.
            return other is CoreCrushedError coreCrushedError
                   && ExitCode == coreCrushedError.ExitCode
                   && CoreType == coreCrushedError.CoreType;
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            var baseComputer = base.ComputeHash(computer);
            baseComputer = baseComputer.Add(ExitCode);
            return baseComputer.Add(CoreType);
        }
    }
}
