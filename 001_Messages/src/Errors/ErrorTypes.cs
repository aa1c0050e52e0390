/*
 * Defines the error payload hierarchy carried inside ErrorInfo: an abstract ErrorBase with
 * formatting, localization and hashing hooks, plus sealed concrete classes. Some of these classes
 * are empty markers and some carry fields. ErrorBase's static constructor finds every concrete
 * subclass in its own assembly and indexes it by simple name, and ErrorInfo builds on that table.
 * Classes with fields override FormatErrorMessageInternal to fill placeholders in a message
 * template, set HasContent, and extend both GetHashCode and ComputeHash with their fields. Classes
 * without fields compare equal to any instance of the same class.
 */
using Messages.Extensions;
using MessagePack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities.Common;
using Utilities.Common.Extensions;
using AI.Common;
using HashCode = AI.Common.HashCode;

namespace Messages.Errors {
    [MessagePackObject]
    public abstract class ErrorBase {

        public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }

        static ErrorBase() {
            var thisType = typeof(ErrorBase);
            // Includes indirect subclasses such as heirs of JdkErrorMessageBase. ToDictionary
            // throws if two concrete classes share a simple name, even across namespaces, and that
            // makes the type initializer fail.
            SealedHeirs = thisType
                .Assembly
                .GetTypes()
                .Where(x => x.IsClass && !x.IsAbstract && x.IsSubclassOf(thisType))
                .ToDictionary(x => x.Name, x => x);
        }

        [JsonIgnore]
        [IgnoreMember]
        public virtual bool UseLocalization => false;

        [JsonIgnore]
        [IgnoreMember]
        public virtual bool HasContent => false;

        /// <summary>
        /// The default returns the template unchanged; the second argument is available to
        /// overrides, but the overrides shown here do not use it.
        /// </summary>
        protected virtual string FormatErrorMessageInternal(string message, string originalErrorMessage) => message;

        /// <summary>
        /// A null template short-circuits to null, so overrides may assume message is non-null.
        /// </summary>
        public string FormatErrorMessage(string message, string originalErrorMessage)
            => message is not null ? FormatErrorMessageInternal(message, originalErrorMessage) : null;

        /// <summary>
        /// Splits on the separator, drops empty pieces and rejoins with the platform newline. For
        /// example, "a;;b;" with ';' becomes "a" and "b" on two lines, and null yields an empty
        /// string.
        /// </summary>
        protected string SeparateLines(string content, char separator) =>
            string.Join(Environment.NewLine, (content ?? string.Empty).Split(new[] {separator}, StringSplitOptions.RemoveEmptyEntries));

        /// <summary>
        /// The base contribution is the full type name, and heirs chain their fields onto this
        /// result.
        /// </summary>
        public virtual HashCodeComputer ComputeHash(HashCodeComputer computer) => computer.Add(GetType().FullName, false);

        public override int GetHashCode() {
            // Seeded only by the full type name, so all instances of a class without fields share
            // one hash, in line with their type-only equality.
            return (int) new HashCode(251611838).AddText(GetType().FullName, StringComparer.Ordinal);
        }
    }

    [MessagePackObject]
    public abstract class JdkErrorMessageBase : ErrorBase {

        /// <summary>
        /// Replaces every %bit% marker with "64" or "32" according to the operating system's
        /// bitness, not the process's; null or empty content is returned as is.
        /// </summary>
        protected string ConvertBit(string content) {
            if (string.IsNullOrEmpty(content)) return content;
            var bit = Environment.Is64BitOperatingSystem ? "64" : "32";
            return content.Replace("%bit%", bit);
        }
    }

    [MessagePackObject]
    public sealed class AuthFailed : ErrorBase, IEquatable<ErrorBase> {
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is AuthFailed;

    }

    [MessagePackObject]
    public sealed class CanNotCreateProjectError : ErrorBase, IEquatable<ErrorBase> {

        [JsonConstructor]
        [SerializationConstructor]
        public CanNotCreateProjectError(
            string projectName) {
            ProjectName = projectName;
        }

        [Key("projectName")]
        public string ProjectName { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <summary>
        /// Fills the {projectName} placeholder: "Cannot create {projectName}" with ProjectName
        /// "Web" gives "Cannot create Web". A null ProjectName makes Replace remove the
        /// placeholder.
        /// </summary>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
            => message.Replace("{projectName}", ProjectName);

        public override int GetHashCode() => (int) new HashCode(base.GetHashCode()).AddText(ProjectName);

        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is CanNotCreateProjectError error && ProjectName.OrdinalEquals(error.ProjectName);

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
            => base.ComputeHash(computer).Add(ProjectName, false);
    }

    [MessagePackObject]
    public sealed class CanNotCreateSolution : ErrorBase, IEquatable<ErrorBase> {

        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is CanNotCreateSolution;

    }

    [MessagePackObject]
    public sealed class ClassDeclarationCollision : ErrorBase, ICollisionError, IEquatable<ErrorBase> {

        /// <summary>
        /// FirstDeclaration and SecondDeclaration have setters, unlike Type, so the ICollisionError
        /// path properties below can rewrite them after construction.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public ClassDeclarationCollision(
            string type,
            string firstDeclaration,
            string secondDeclaration) {
            Type = type;
            FirstDeclaration = firstDeclaration;
            SecondDeclaration = secondDeclaration;
        }

        [Key("type")]
        [JsonProperty("type")]
        public string Type { get; }

        [Key("firstDeclaration")]
        [JsonProperty("firstDeclaration")]
        public string FirstDeclaration { get; set; }

        [Key("secondDeclaration")]
        [JsonProperty("secondDeclaration")]
        public string SecondDeclaration { get; set; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <summary>
        /// Exposes the declarations through ICollisionError as FirstPath and SecondPath, reading
        /// and writing the same backing properties.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        string ICollisionError.FirstPath {
            get => FirstDeclaration;
            set => FirstDeclaration = value;
        }

        [JsonIgnore]
        [IgnoreMember]
        string ICollisionError.SecondPath {
            get => SecondDeclaration;
            set => SecondDeclaration = value;
        }

        /// <summary>
        /// Declarations hash with StringComparer.OrdinalIgnoreCase, so values that differ only in
        /// letter case get the same hash.
        /// </summary>
        public override int GetHashCode() {
            var hash = new HashCode(base.GetHashCode());
            hash = hash.AddText(Type);
            hash = hash.AddText(FirstDeclaration, StringComparer.OrdinalIgnoreCase);
            return (int) hash.AddText(SecondDeclaration, StringComparer.OrdinalIgnoreCase);
        }

        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is ClassDeclarationCollision error &&
               Type.OrdinalEquals(error.Type) &&
               FirstDeclaration.OrdinalIgnoreCaseEquals(error.FirstDeclaration) &&
               SecondDeclaration.OrdinalIgnoreCaseEquals(error.SecondDeclaration);

        public override HashCodeComputer ComputeHash(HashCodeComputer computer) {
            var result = base.ComputeHash(computer);
            result = result.Add(Type, false);
            result = result.Add(FirstDeclaration, true);
            return result.Add(SecondDeclaration, true);
        }

    }

    [MessagePackObject]
    public sealed class ComposerError : ErrorBase, IEquatable<ErrorBase> {

        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ComposerError;

    }

    [MessagePackObject]
    public sealed class ConfigFormatError : ErrorBase, IEquatable<ErrorBase> {

        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ConfigFormatError;

    }

    [MessagePackObject]
    public sealed class ConfigurationError : ErrorBase, IEquatable<ErrorBase> {

        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ConfigurationError;

    }

    [MessagePackObject]
    public sealed class ConnectionError : ErrorBase, IEquatable<ErrorBase> {
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ConnectionError;

    }

    [MessagePackObject]
    public sealed class ConnectionFailed : ErrorBase, IEquatable<ErrorBase> {

        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ConnectionFailed;

    }

    [MessagePackObject]
    public sealed class ConnectionTimeout : ErrorBase, IEquatable<ErrorBase> {

        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ConnectionTimeout;

    }

    [MessagePackObject]
    public sealed class ContinuationIncrementalScanInvalid : ErrorBase, IEquatable<ErrorBase> {

        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ContinuationIncrementalScanInvalid;

        [JsonIgnore]
        [IgnoreMember]
        public override bool UseLocalization => true;

    }

    [MessagePackObject]
    public sealed class CoreCrushedError : ErrorBase, IEquatable<ErrorBase> {

        [JsonConstructor]
        [SerializationConstructor]
        public CoreCrushedError(
            int exitCode,
            string coreType) {
            ExitCode = exitCode;
            CoreType = coreType;
        }

        /// <summary>
        /// The lowercase keys apply to MessagePack only; JSON names these "ExitCode" and
        /// "CoreType".
        /// </summary>
        [Key("exitCode")]
        [JsonProperty(PropertyName = "ExitCode")]
        public int ExitCode { get; }

        [Key("coreType")]
        [JsonProperty(PropertyName = "CoreType")]
        public string CoreType { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <summary>
        /// True only when CoreType has non-whitespace text.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool UseLocalization => !CoreType.IsNullOrWhiteSpace();

        /// <summary>
        /// Example: "{coreType} core stopped" with CoreType "java" becomes "java core stopped".
        /// </summary>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
            => message.Replace("{coreType}", CoreType);

        public override int GetHashCode() {
            var hash = new HashCode(base.GetHashCode());
            hash = hash.Add(ExitCode);
            return (int) hash.Add(CoreType);
        }

        /// <summary>
        /// Compares CoreType with the string == operator, which is ordinal and case-sensitive, and
        /// treats two null CoreTypes as equal.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is CoreCrushedError error && ExitCode == error.ExitCode && CoreType == error.CoreType;

        /// <summary>
        /// Adds the same two fields that Equals compares, after the base type-name contribution.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) {
            var result = base.ComputeHash(computer);
            result = result.Add(ExitCode);
            return result.Add(CoreType, false);
        }
    }

}
