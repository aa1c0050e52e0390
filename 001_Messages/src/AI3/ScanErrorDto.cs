/*
 * Scan error record carrying a type name, typed details, a message, criticality, a path and a
 * level. The static constructor maps each registered detail name to the closed ScanErrorDto<T>
 * class. Create turns a runtime Type plus an untyped details object into the matching
 * ScanErrorDto<T> through a constructor delegate emitted once per name and cached. Of the two
 * constructors, one trusts the given name and one derives it from the details' runtime type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using AI.Reflection;
using Messages.DataContracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public abstract class ScanErrorDto : IScanErrorDto<ErrorDetailsDto>
    {
        #region Static fields

        private static readonly object _locker;

        #endregion


        #region Static properties

        public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }

        /// <summary>
        /// Case-insensitive cache of emitted constructors keyed by detail name, filled lazily by
        /// Create.
        /// </summary>
        private static IDictionary<string, Func<string, object, string, bool, string, ErrorLevel, ScanErrorDto>> _errorInfoCtors { get; }

        #endregion


        static ScanErrorDto()
        {
            var thisType = typeof(ScanErrorDto<>);
            // Reading ErrorDetailsDto.SealedHeirs here runs that class's registry scan first.
            // Example: key SyntaxError maps to ScanErrorDto<SyntaxErrorDto>.
            SealedHeirs = ErrorDetailsDto.SealedHeirs
                .ToDictionary(
                    x => x.Key,
                    x => thisType.MakeGenericType(x.Value));
            _errorInfoCtors = new ConcurrentDictionary<string, Func<string, object, string, bool, string, ErrorLevel, ScanErrorDto>>(StringComparer.OrdinalIgnoreCase);
            _locker = new object();
        }


        #region Methods

        #region Static methods

        /// <summary>
        /// errorType must be a registered details class: a name outside the registry raises
        /// ArgumentException, and details that are not an instance of errorType make the emitted
        /// cast throw InvalidCastException when the delegate runs.
        /// </summary>
        public static ScanErrorDto Create(Type errorType, object error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error)
        {
            var name = errorType.Name.EndsWith("Dto")
                     ? errorType.Name[..^3]
                     : errorType.Name;
            if (!SealedHeirs.TryGetValue(name, out var type))
            {
                throw new ArgumentException("Not supported error argument.", nameof(error));
            }

            if (!_errorInfoCtors.TryGetValue(name, out var ctor))
            {
                // Selects the six-parameter constructor whose second parameter is the typed
                // details.
                var genCtor = type.GetConstructor(new[] { typeof(string), errorType, typeof(string), typeof(bool), typeof(string), typeof(ErrorLevel) });
                // The emitted method takes the details as object, casts them to errorType and
                // calls that constructor, so later calls avoid reflection; the final true lets it
                // skip visibility checks.
                var method = new DynamicMethod("ErrorInfo<" + errorType.Name + ">_Ctor", type, new[] { typeof(string), typeof(object), typeof(string), typeof(bool), typeof(string), typeof(ErrorLevel) }, true);
                method.GetILGenerator().Fluent().Ldarg_0().Ldarg_1().Castclass(errorType)
                    .Ldarg_2().Ldarg_3().Ldarg_S(4).Ldarg_S(5).Newobj(genCtor).Ret();
                ctor = (Func<string, object, string, bool, string, ErrorLevel, ScanErrorDto>)method.CreateDelegate(typeof(Func<string, object, string, bool, string, ErrorLevel, ScanErrorDto>));

                // Two threads may both build a delegate; the lock with ContainsKey keeps Add from
                // throwing on a duplicate key, and the losing thread still uses its own delegate
                // for this call.
                lock (_locker)
                {
                    if (!_errorInfoCtors.ContainsKey(name))
                    {
                        _errorInfoCtors.Add(name, ctor);
                    }
                }
            }

            // The trimmed name, not the full class name, becomes ErrorType.
            var value = ctor.Invoke(name, error, message, isCritical, physicalPath, level);

            return value;
        }

        #endregion


        /// <summary>
        /// Used by JSON and MessagePack: errorType and error are stored as given, without the
        /// registry check.
        /// </summary>
        [JsonConstructor, MessagePack.SerializationConstructor]
        public ScanErrorDto(string errorType, ErrorDetailsDto error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error)
        {
            ErrorType = errorType;
            Error = error;
            Message = message;
            IsCritical = isCritical;
            PhysicalPath = physicalPath;
            Level = level;
        }

        /// <summary>
        /// Derives ErrorType from the details' runtime class, for example UnpackNameCollisionDto
        /// gives UnpackNameCollision, and rejects null or unregistered details with
        /// ArgumentException.
        /// </summary>
        public ScanErrorDto(ErrorDetailsDto error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error)
        {
            if (error == null)
            {
                throw new ArgumentException("Not supported error argument (can't be null).", nameof(error));
            }

            var errorType = error.GetType().Name;
            errorType = errorType.EndsWith("Dto")
                      ? errorType[..^3]
                      : errorType;
            if (!ErrorDetailsDto.SealedHeirs.ContainsKey(errorType))
            {
                throw new ArgumentException("Not supported error argument (not registred).", nameof(error));
            }

            ErrorType = errorType;
            Error = error;
            Message = message;
            IsCritical = isCritical;
            PhysicalPath = physicalPath;
            Level = level;
        }

        #endregion


        [MessagePack.Key(0)]
        public string ErrorType { get; }

        /// <summary>
        /// Skipped by both serializers here; ScanErrorDto&lt;T&gt; writes it under key 1 with its
        /// concrete type.
        /// </summary>
        [JsonIgnore, MessagePack.IgnoreMember]
        public ErrorDetailsDto Error { get; }

        [MessagePack.Key(2), JsonProperty("ErrorMessage")]
        public string Message { get; }

        [MessagePack.Key(3)]
        public bool IsCritical { get; }

        [MessagePack.Key(4)]
        public string PhysicalPath { get; }

        [MessagePack.Key(5), JsonConverter(typeof(StringEnumConverter))]
        public ErrorLevel Level { get; }
    }
}
