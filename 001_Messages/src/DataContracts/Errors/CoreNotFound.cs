/*
 * Error naming a core type and the path where that core was expected. A second constructor turns
 * the ScanAppType enum and a SystemPath into strings, so both serializers only ever see strings.
 * Equality and GetHashCode compare both strings ignoring case, which keeps hash codes consistent
 * with equality.
 */
using AI.Common;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using PathUtils = AI.Common.PathUtils;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public sealed class CoreNotFound : ErrorBase, System.IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public CoreNotFound(string coreType, string expectedPath)
        {
            CoreType = coreType;
            ExpectedPath = expectedPath;
        }

        /// <summary>
        /// Delegates to the serialization constructor, so every instance holds plain strings
        /// however it was built.
        /// </summary>
        public CoreNotFound(ScanAppType coreType, PathUtils.SystemPath expectedPath) : this(coreType.ToString(), expectedPath.ToString())
        {
        }

        /// <summary>
        /// MessagePack and JSON share the same lowercase key names here; renaming either one breaks
        /// reading payloads written earlier.
        /// </summary>
        [Key("coreType")]
        [JsonProperty("coreType")]
        public string CoreType { get; }

        [Key("expectedPath")]
        [JsonProperty("expectedPath")]
        public string ExpectedPath { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());
            hashCode = hashCode.AddText(ExpectedPath, System.StringComparer.OrdinalIgnoreCase);
            return hashCode.AddText(CoreType, System.StringComparer.OrdinalIgnoreCase);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            return other is CoreNotFound coreRestartExhausted
                   && ExpectedPath.OrdinalIgnoreCaseEquals(coreRestartExhausted.ExpectedPath)
                   && CoreType.OrdinalIgnoreCaseEquals(coreRestartExhausted.CoreType);
        }

        /// <summary>
        /// Feeds the same two fields as GetHashCode and in the same order, with the path first.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            var baseComputer = base.ComputeHash(computer);
            baseComputer = baseComputer.Add(ExpectedPath, true);
            return baseComputer.Add(CoreType);
        }
	}
}
