using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using AI.Common;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public sealed class WebInfNotFound : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor, SerializationConstructor]
        public WebInfNotFound(string fileToDecompile, string pathForWebInf)
        {
            this.FileToDecompile = fileToDecompile;
            this.PathForWebInf = pathForWebInf;
        }

        [Key("fileToDecompile")]
        [JsonProperty("fileToDecompile")]
        public string FileToDecompile { get; set; }

        [Key("pathForWebInf")]
        [JsonProperty("pathForWebInf")]
        public string PathForWebInf { get; set; }

        [IgnoreMember]
        [JsonIgnore]
        public override bool HasContent => true;

        /// <summary>
        /// Seeding from the base hash separates this from other classes. OrdinalIgnoreCase matches
        /// the case-insensitive Equals, so equal objects hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            return new HashCode(base.GetHashCode()).AddText(this.FileToDecompile, StringComparer.OrdinalIgnoreCase)
                                                   .AddText(this.PathForWebInf, StringComparer.OrdinalIgnoreCase);
        }

        bool IEquatable<ErrorBase>.Equals([AllowNull] ErrorBase other)
        {
            return other is WebInfNotFound otherWebInfNotFound
                && this.FileToDecompile.OrdinalIgnoreCaseEquals(otherWebInfNotFound.FileToDecompile, false)
                && this.PathForWebInf.OrdinalIgnoreCaseEquals(otherWebInfNotFound.PathForWebInf, false);
        }

        /// <summary>
        /// Extends the base chain with both paths, passing true for each.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            HashCodeComputer currentComputer = base.ComputeHash(computer);
            currentComputer = currentComputer.Add(this.FileToDecompile, true);
            return currentComputer.Add(this.PathForWebInf, true);
        }
    }
}
