/*
 * Error carrying the conflicting startup parameters as one string. Unlike the file-name errors,
 * this text is compared with case kept: Equals uses OrdinalEquals and both hash methods add it
 * without a case option.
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
    public sealed class IncompatibleStartupParameters : ErrorBase, System.IEquatable<ErrorBase>
    {
        /// <summary>
        /// This is the only place Parameters is set, because the property has no setter.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public IncompatibleStartupParameters(string parameters)
        {
            Parameters = parameters;
        }

        /// <summary>
        /// Only a MessagePack key is given; JSON writes this value under the property name
        /// Parameters.
        /// </summary>
        [Key("parameters")]
        public string Parameters { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;
        
        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());
            return hashCode.AddText(Parameters);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Example: "-a -b" and "-A -B" are different errors.
            return other is IncompatibleStartupParameters incompatibleStartupParameters
                   && Parameters.OrdinalEquals(incompatibleStartupParameters.Parameters);
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(Parameters);
        }
    }
}
