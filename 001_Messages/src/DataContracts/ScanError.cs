/*
 * Builds and holds scan errors: the abstract base stores the fields and a content hash, while
 * Create turns an error instance into the matching closed ScanError<T> through a cached,
 * IL-emitted constructor delegate keyed by the error type's name. SealedHeirs, built once in the
 * static constructor from ErrorBase.SealedHeirs, decides which error types Create accepts. Both
 * Create and the ScanResult constructor hash the same fields in the same order, so equal content
 * gives an equal Hash whichever path made the error; Id and PrimaryFile never enter it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using AI.Common;
using AI.Reflection;
using MessagePack;
using Messages.Converters;
using Messages.DataContracts.Enums;
using Messages.Errors;
using Messages.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Utilities.Common;

namespace Messages.DataContracts
{
    [MessagePackObject]
    [MessagePackFormatter(typeof(ScanErrorFormatter))]
    [JsonConverter(typeof(ScanErrorConverter))]
    public abstract class ScanError : IScanError<ErrorBase>
    {
        /// <summary>
        /// Guards only the add to _scanErrorCtors, so lookups stay lock-free.
        /// </summary>
        private static object _locker;
        /// <summary>
        /// Caches one constructor delegate per error type name; Create fills it lazily.
        /// </summary>
        private static IDictionary<string, Func<Guid, byte[], Guid, string, ErrorBase, string, Stage, WorkType, string, bool, ErrorLevel, ScanError>> _scanErrorCtors { get; }

        /// <summary>
        /// Builds SealedHeirs by closing ScanError&lt;T&gt; over each sealed error type, so the set
        /// of creatable errors is fixed when the type is first used.
        /// </summary>
        static ScanError()
        {
            var thisType = typeof(ScanError<>);
            SealedHeirs = ErrorBase.SealedHeirs.ToDictionary(x => x.Key, x => thisType.MakeGenericType(x.Value));
            _scanErrorCtors = new ConcurrentDictionary<string, Func<Guid, byte[], Guid, string, ErrorBase, string, Stage, WorkType, string, bool, ErrorLevel, ScanError>>();
            _locker = new object();
        }

        public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }

        /// <summary>
        /// Resolves errorInfo.ErrorType to a Type through ErrorBase.SealedHeirs and then calls the
        /// overload below; an unknown name throws ArgumentException.
        /// </summary>
        public static ScanError Create(IErrorInfo<ErrorBase> errorInfo, Guid scanResultId, Stage scanStage, WorkType workType)
        {
            if (ErrorBase.SealedHeirs.TryGetValue(errorInfo.ErrorType, out var errorType))
            {
                return Create(errorType,
                              errorInfo.Error,
                              scanResultId,
                              errorInfo.Message,
                              scanStage,
                              workType,
                              errorInfo.PhysicalPath,
                              errorInfo.IsCritical,
                              errorInfo.Level
                              );
            }

            throw new ArgumentException($"Unknown error type '{errorInfo.ErrorType}'.");
        }

        /// <summary>
        /// The lookup uses errorType.Name, so SealedHeirs keys must be type names; error must be an
        /// instance of errorType or null, or the emitted cast throws InvalidCastException.
        /// </summary>
        public static ScanError Create(Type errorType, ErrorBase error, Guid scanResultId, string message, Stage scanStage, WorkType workType, string primaryFile, bool isCritical = false, ErrorLevel level = ErrorLevel.Error)
        {
            if (SealedHeirs.TryGetValue(errorType.Name, out var typeToCreate))
            {
                // Two threads can both miss here and both build a delegate; that only wastes work,
                // since the lock below keeps the first one and the other thread still uses its own
                // equivalent delegate.
                if (!_scanErrorCtors.TryGetValue(errorType.Name, out var ctor))
                {
                    // create a delegate
                    var sctor = typeToCreate.GetConstructor
                    (
                        new[] { typeof(Guid), typeof(byte[]), typeof(Guid), typeof(string), errorType, typeof(string), typeof(Stage), typeof(WorkType), typeof(string), typeof(bool), typeof(ErrorLevel) }
                    );
                    // The wrapper takes error as ErrorBase so every closed type fits one delegate
                    // signature; Castclass then narrows it to errorType to match the ScanError<T>
                    // constructor.
                    var ctorWrapper = new DynamicMethod
                    (
                        $"ErrorInfo<{errorType.Name}>_Ctor",
                        typeToCreate,
                        new[] { typeof(Guid), typeof(byte[]), typeof(Guid), typeof(string), typeof(ErrorBase), typeof(string), typeof(Stage), typeof(WorkType), typeof(string), typeof(bool), typeof(ErrorLevel) },
                        true
                    );
                    ctorWrapper.GetILGenerator().Fluent()
                               .Ldarg_0()
                               .Ldarg_1()
                               .Ldarg_2()
                               .Ldarg_3()
                               .Ldarg_S(4)
                               .Castclass(errorType)
                               .Ldarg_S(5)
                               .Ldarg_S(6)
                               .Ldarg_S(7)
                               .Ldarg_S(8)
                               .Ldarg_S(9)
                               .Ldarg_S(10)
                               .Newobj(sctor)
                               .Ret();
                    ctor = (Func<Guid, byte[], Guid, string, ErrorBase, string, Stage, WorkType, string, bool, ErrorLevel, ScanError>)ctorWrapper.CreateDelegate(typeof(Func<Guid, byte[], Guid, string, ErrorBase, string, Stage, WorkType, string, bool, ErrorLevel, ScanError>));

                    // add it to the dictionary
                    lock (_locker)
                    {
                        // _scanErrorCtors is typed as IDictionary, whose Add throws on a duplicate
                        // key, so this check inside the lock is needed.
                        if (!_scanErrorCtors.ContainsKey(errorType.Name))
                        {
                            _scanErrorCtors.Add(errorType.Name, ctor);
                        }
                    }
                }
                byte[] hash = null;
                using (var hcc = new HashCodeComputer())
                {
                    // When error is null the whole call is skipped, argument included, so the type
                    // name is left out of the hash too.
                    error?.ComputeHash(hcc.Add(errorType.Name));
                    // Same fields in the same order as GetHashInternal, so an error made here and
                    // one made from a ScanResult with equal values and the same runtime error type
                    // get the same Hash.
                    hcc.Add(scanResultId.ToByteArray())
                       .Add(message)
                       .Add((int)scanStage)
                       .Add((int)workType)
                       .Add(isCritical)
                       .Add((byte)level);
                    hash = hcc.GetHash();
                }

                // Every call gets a new Id, so two errors with equal content differ by Id while
                // sharing a Hash.
                return ctor(Guid.NewGuid(), hash, scanResultId, errorType.Name, error, message, scanStage, workType, primaryFile, isCritical, level);
            }

            // Reached when errorType has no entry in SealedHeirs.
            throw new ArgumentException("Not supported error argument.", nameof(error));
        }

        /// <summary>
        /// Takes every value as given, Id and Hash included, so a restored error keeps its identity
        /// and hash instead of recomputing them.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public ScanError(Guid id, byte[] hash, Guid scanResultId, string errorType, ErrorBase error, string message, Stage scanStage, WorkType workType, string primaryFile, bool isCritical, ErrorLevel level)
        {
            Id = id;
            Hash = hash;
            ScanResultId = scanResultId;
            ErrorType = errorType;
            Error = error;
            Message = message;
            IsCritical = isCritical;
            ScanStage = scanStage;
            WorkType = workType;
            PrimaryFile = primaryFile;
            Level = level;
        }

        /// <summary>
        /// scanResult and error are dereferenced here, so neither may be null; the hash is computed
        /// last because GetHashInternal reads the fields set above.
        /// </summary>
        public ScanError(ScanResult scanResult, ErrorBase error, string message, Stage scanStage, WorkType workType, string primaryFile, bool isCritical = false, ErrorLevel level = ErrorLevel.Error)
        {
            Id = Guid.NewGuid();
            ScanResultId = scanResult.Id;
            ErrorType = error.GetType().Name;
            Error = error;
            Message = message;
            IsCritical = isCritical;
            ScanStage = scanStage;
            WorkType = workType;
            PrimaryFile = primaryFile;
            Level = level;
            Hash = GetHashInternal();
        }

        [Key(0)]
        [JsonProperty("id")]
        public Guid Id { get; }

        [Key(1)]
        [JsonProperty("hash")]
        public byte[] Hash { get; }

        [Key(2)]
        [JsonProperty("scanResultId")]
        public Guid ScanResultId { get; }

        [Key(3)]
        [JsonProperty("errorType")]
        public string ErrorType { get; }

        [JsonConverter(typeof(EscapeNullByteConverter))]
        [Key(5)]
        [JsonProperty("message")]
        public string Message { get; }

        [JsonConverter(typeof(StringEnumConverter))]
        [Key(6)]
        [JsonProperty("scanStage")]
        public Stage ScanStage { get; }

        [JsonConverter(typeof(StringEnumConverter))]
        [Key(7)]
        [JsonProperty("workType")]
        public WorkType WorkType { get; }

        /// <summary>
        /// The only settable property; it is not part of Hash, so changing it leaves Hash
        /// unchanged.
        /// </summary>
        [Key(8)]
        [JsonProperty("primaryFile")]
        [JsonConverter(typeof(EscapeNullByteConverter))]
        public string PrimaryFile { get; set; }

        [Key(9)]
        [JsonProperty("isCritical")]
        public bool IsCritical { get; }

        [JsonConverter(typeof(StringEnumConverter))]
        [Key(10)]
        [JsonProperty("level")]
        public ErrorLevel Level { get; }

        /// <summary>
        /// Excluded from base serialization; ScanError&lt;T&gt; exposes it again under key 4, the
        /// number skipped in this class.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public ErrorBase Error { get; }

        [JsonIgnore]
        [IgnoreMember]
        public bool UseLocalization => Error?.UseLocalization ?? false;

        /// <summary>
        /// Passes Message as both arguments and falls back to the raw Message when Error is null.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public string FormattedErrorMessage => Error?.FormatErrorMessage(Message, Message) ?? Message;

        #region Private methods

        /// <summary>
        /// Mirrors the hashing in Create, using ErrorType, which the ScanResult constructor sets to
        /// the error's runtime type name.
        /// </summary>
        private byte[] GetHashInternal()
        {
            using (var hcc = new HashCodeComputer())
            {
                Error?.ComputeHash(hcc.Add(ErrorType));
                hcc.Add(ScanResultId.ToByteArray())
                   .Add(Message)
                   .Add((int)ScanStage)
                   .Add((int)WorkType)
                   .Add(IsCritical)
                   .Add((byte)Level);
                return hcc.GetHash();
            }
        }

        #endregion
    }
}
