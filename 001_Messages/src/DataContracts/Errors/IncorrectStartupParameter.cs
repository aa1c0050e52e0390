/*
 * Error carrying a single bad startup parameter as text. The text is compared with case kept in
 * Equals and is added to both hash methods, after the base values, without a case option.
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
    /// <summary>
    /// Startup parameters should be compatible all of the time
    /// </summary>
    [MessagePackObject]
    public sealed class IncorrectStartupParameter : ErrorBase, System.IEquatable<ErrorBase>
    {
        /// <summary>
        /// Both serializers build instances here; Parameter has no setter, so this is the only
        /// place it is assigned.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public IncorrectStartupParameter(string parameter)
        {
            Parameter = parameter;
        }

        /// <summary>
        /// MessagePack reads and writes this value as "parameter", while JSON uses "Parameter".
        /// </summary>
        [Key("parameter")]
        public string Parameter { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;
        
        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());
            return hashCode.AddText(Parameter);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            return other is IncorrectStartupParameter incompatibleStartupParameters
                   && Parameter.OrdinalEquals(incompatibleStartupParameters.Parameter);
        }

        /// <summary>
        /// Keep this in step with GetHashCode so that both hashes cover the same field.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(Parameter);
        }
    }
}
