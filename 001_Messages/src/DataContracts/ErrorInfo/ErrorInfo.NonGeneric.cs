/*
 * Base of every error envelope: it holds an error with its message, criticality, path and level,
 * and maps each registered error class name to its closed ErrorInfo<T> type. The static
 * constructor builds that map from ErrorBase.SealedHeirs, so the ErrorBase type scan runs first.
 * Create turns an untyped error and its Type into the matching ErrorInfo<T>. It compiles and
 * caches one constructor delegate per error name, so reflection runs only on the first call for
 * each name. ErrorInfo<T> uses the protected constructors: one stores ErrorType as given, the
 * other derives it from the error and rejects unregistered errors.
 */
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using AI.Common;
using AI.Reflection.FluentILGenerator;
using System.Linq;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.ErrorInfo
{
    [MessagePackObject]
    public abstract class ErrorInfo : IErrorInfo<ErrorBase>, IEquatable<IErrorInfo<ErrorBase>>
    {
        public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }

        static ErrorInfo()
        {
            var thisType = typeof(ErrorInfo<>);
            // Each error class name maps to ErrorInfo<ThatClass>. MakeGenericType throws if a
            // registered class does not implement IEquatable<ErrorBase>, which T requires, so
            // every concrete ErrorBase subclass must implement it or this type fails to
            // initialise.
            SealedHeirs = ErrorBase.SealedHeirs.ToDictionary(x => x.Key, x => thisType.MakeGenericType(x.Value));
            // Delegate cache keyed by error class name, ignoring case; Create fills it lazily.
            _errorInfoCtors = new ConcurrentDictionary<string, Func<string, object, string, bool, string, ErrorLevel, ErrorInfo>>(StringComparer.OrdinalIgnoreCase);
            _locker = new object();
        }

        /// <summary>
        /// Serialises the add step in Create; reads go through the concurrent dictionary without
        /// it.
        /// </summary>
        private static readonly object _locker;
        private static IDictionary<string, Func<string, object, string, bool, string, ErrorLevel, ErrorInfo>> _errorInfoCtors { get; }

        /// <summary>
        /// Example: Create(typeof(WebInfNotFound), err, "m", true) finds
        /// ErrorInfo&lt;WebInfNotFound&gt;, builds and caches its delegate on first use, and
        /// returns an ErrorInfo&lt;WebInfNotFound&gt; with ErrorType "WebInfNotFound", no path and
        /// level Error. A name missing from the registry falls through to the ArgumentException.
        /// </summary>
        public static ErrorInfo Create(Type errorType, object error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error)
        {
            if (SealedHeirs.TryGetValue(errorType.Name, out Type createType))
            {
                if (!_errorInfoCtors.TryGetValue(errorType.Name, out Func<string, object, string, bool, string, ErrorLevel, ErrorInfo> ctor))
                {
                    // Targets the six-argument constructor of ErrorInfo<T>, whose error parameter
                    // is typed T.
                    ConstructorInfo ctorInfo = createType.GetConstructor(new Type[] { typeof(string), errorType, typeof(string), typeof(bool), typeof(string), typeof(ErrorLevel) });
                    // The method takes the error as object so that one delegate signature fits
                    // every T; skipVisibility is set to true.
                    DynamicMethod dynamicMethod = new DynamicMethod($"ErrorInfo<{errorType.Name}>_Ctor", createType, new Type[] { typeof(string), typeof(object), typeof(string), typeof(bool), typeof(string), typeof(ErrorLevel) }, true);
                    // Loads the six arguments in order, with castclass turning the object error
                    // into T. A different type raises InvalidCastException. Then newobj builds the
                    // instance.
                    dynamicMethod.GetILGenerator().Fluent()
                                 .Ldarg_0().Ldarg_1().Castclass(errorType).Ldarg_2().Ldarg_3().Ldarg_S(4).Ldarg_S(5)
                                 .Newobj(ctorInfo)
                                 .Ret();
                    ctor = (Func<string, object, string, bool, string, ErrorLevel, ErrorInfo>)dynamicMethod.CreateDelegate(typeof(Func<string, object, string, bool, string, ErrorLevel, ErrorInfo>));
                    // Two threads may both miss the cache and build delegates. The lock and
                    // ContainsKey keep the second Add from throwing on a duplicate key, and each
                    // thread still uses the delegate it built.
                    lock (_locker)
                    {
                        if (!_errorInfoCtors.ContainsKey(errorType.Name))
                        {
                            _errorInfoCtors.Add(errorType.Name, ctor);
                        }
                    }
                }

                // ErrorType here is always the class's simple name, which matches the registry
                // key.
                return ctor(errorType.Name, error, message, isCritical, physicalPath, level);
            }

            throw new ArgumentException("Not supported error argument.", nameof(error));
        }

        /// <summary>
        /// Used by the deserialisers and by Create. Values are stored as given, with no check of
        /// errorType against error.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        protected ErrorInfo(string errorType, ErrorBase error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error)
        {
            this.ErrorType = errorType;
            this.Error = error;
            this.Message = message;
            this.IsCritical = isCritical;
            this.PhysicalPath = physicalPath;
            this.Level = level;
        }

        protected ErrorInfo(ErrorBase error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error)
        {
            // Rejects null, and any error whose class name is not in ErrorBase.SealedHeirs, before
            // any field is set.
            if (error == null)
            {
                throw new ArgumentException("Not supported error argument (can't be null).", nameof(error));
            }
            string errorType = error.GetType().Name;
            if (!ErrorBase.SealedHeirs.ContainsKey(errorType))
            {
                throw new ArgumentException("Not supported error argument (not registred).", nameof(error));
            }
            this.ErrorType = errorType;
            this.Error = error;
            this.Message = message;
            this.IsCritical = isCritical;
            this.PhysicalPath = physicalPath;
            this.Level = level;
        }

        /// <summary>
        /// Integer keys 0 to 5 give positions in the MessagePack array; ErrorInfo&lt;T&gt;.Error
        /// supplies key 1.
        /// </summary>
        [Key(0)]
        public string ErrorType { get; }

        /// <summary>
        /// Hidden from both serializers; ErrorInfo&lt;T&gt; exposes the typed copy that gets
        /// written.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public ErrorBase Error { get; }

        [Key(2)]
        [JsonProperty("ErrorMessage")]
        public string Message { get; }

        [Key(3)]
        public bool IsCritical { get; }

        [Key(4)]
        public string PhysicalPath { get; }

        /// <summary>
        /// Written in JSON as the enum member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [Key(5)]
        public ErrorLevel Level { get; }

        /// <summary>
        /// Seeds from the error's own hash, then mixes in message, path, flag and level. Error must
        /// be non-null here. ErrorInfo&lt;T&gt; overrides this method.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hashCode = new HashCode(this.Error.GetHashCode());
            hashCode = hashCode.Add(this.Message, StringComparer.Ordinal);
            hashCode = hashCode.Add(this.PhysicalPath, StringComparer.Ordinal);
            hashCode = hashCode.Add(this.IsCritical);
            return hashCode.Add((byte)this.Level);
        }

        /// <summary>
        /// Accepts any IErrorInfo&lt;ErrorBase&gt; and includes PhysicalPath; all text is compared
        /// ordinally and case-sensitively.
        /// </summary>
        bool IEquatable<IErrorInfo<ErrorBase>>.Equals(IErrorInfo<ErrorBase> other)
        {
            return other != null
                && this.IsCritical == other.IsCritical
                && this.Level == other.Level
                && String.Equals(this.ErrorType, other.ErrorType, StringComparison.Ordinal)
                && String.Equals(this.Message, other.Message, StringComparison.Ordinal)
                && String.Equals(this.PhysicalPath, other.PhysicalPath, StringComparison.Ordinal)
                && this.Error.Equals(other.Error);
        }
    }
}
