/*
 * Common root of the error payloads. It registers every concrete subclass by its simple name,
 * offers message formatting that subclasses customise, and supplies type-based hashing that
 * subclasses extend with their own fields. FormatErrorMessage is the public entry point and
 * handles null before calling the protected hook.
 */
using MessagePack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Common;
using Utilities.Common;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors.Abstract
{
    [MessagePackObject]
    public abstract class ErrorBase
    {
        public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }

        static ErrorBase()
        {
            // Only concrete classes in this assembly that derive from ErrorBase are included. Two
            // such classes with the same simple name make ToDictionary throw, so names must be
            // unique across namespaces.
            var thisType = typeof(ErrorBase);
            SealedHeirs =
                thisType.Assembly.GetTypes()
                                 .Where(x => x.IsClass && !x.IsAbstract && x.IsSubclassOf(thisType))
                                 .ToDictionary(x => x.Name, x => x);
        }

        /// <summary>
        /// The error's type name, its key in SealedHeirs. JSON carries it, so that ErrorTypeConverter
        /// can pick the concrete class when it reads the error back.
        /// </summary>
        [IgnoreMember]
        public string ErrorType => GetType().Name;

        /// <summary>
        /// Both flags default to false and are not serialized; subclasses override them.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public virtual bool UseLocalization => false;

        [IgnoreMember]
        [JsonIgnore]
        public virtual bool HasContent => false;

        protected virtual string FormatErrorMessageInternal(string message, string originalErrorMessage)
        {
            return message;
        }

        /// <summary>
        /// A null message returns null without calling the hook, so overrides may call methods on
        /// message directly.
        /// </summary>
        public string FormatErrorMessage(string message, string originalErrorMessage)
        {
            return message == null ? null : this.FormatErrorMessageInternal(message, originalErrorMessage);
        }

        /// <summary>
        /// Splits on the separator, drops empty pieces and rejoins them with the platform newline;
        /// null content gives an empty result. Example: "a;;b" with ';' gives "a", a newline, then
        /// "b".
        /// </summary>
        protected string SeparateLines(string content, char separator)
        {
            return string.Join(Environment.NewLine, (content ?? string.Empty).Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Starts the chain with the full type name; overriding classes call this first and then
        /// add their own fields.
        /// </summary>
        public virtual HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            return computer.Add(this.GetType().FullName, false);
        }

        /// <summary>
        /// Error classes with different full names get different inputs; subclasses seed their own
        /// hashes from this value.
        /// </summary>
        public override int GetHashCode()
        {
            return new HashCode(251611838).AddText(this.GetType().FullName, StringComparer.Ordinal);
        }
    }
}
