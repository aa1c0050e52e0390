/*
 * Error payload naming a programming language. The name is substituted into the message text
 * wherever the literal word WrongProgrammingLanguage appears.
 */
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using AI.Common;
using Utilities.Common;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public class WrongScanSettingsError : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor, SerializationConstructor]
        public WrongScanSettingsError(string wrongProgrammingLanguage)
        {
            this.WrongProgrammingLanguage = wrongProgrammingLanguage;
        }

        [Key("WrongProgrammingLanguage")]
        [JsonProperty("WrongProgrammingLanguage")]
        public string WrongProgrammingLanguage { get; }

        [IgnoreMember]
        [JsonIgnore]
        public override bool UseLocalization => false;

        /// <summary>
        /// The token has no braces, so every occurrence of that word is replaced. Example:
        /// "Unsupported: WrongProgrammingLanguage" with "Go" gives "Unsupported: Go". A null value
        /// removes the word.
        /// </summary>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
        {
            return message.Replace("WrongProgrammingLanguage", this.WrongProgrammingLanguage);
        }

        public override int GetHashCode()
        {
            return new HashCode(base.GetHashCode()).Add(this.WrongProgrammingLanguage);
        }

        bool IEquatable<ErrorBase>.Equals([AllowNull] ErrorBase other)
        {
            // Ordinal, case-sensitive match on the single field.
            return other is WrongScanSettingsError otherWrongProgrammingLanguageError
                && this.WrongProgrammingLanguage == otherWrongProgrammingLanguageError.WrongProgrammingLanguage;
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // Adds the language after the type name, passing false.
            return base.ComputeHash(computer).Add(this.WrongProgrammingLanguage, false);
        }
    }
}
