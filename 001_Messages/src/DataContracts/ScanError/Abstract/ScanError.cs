/*
 * Represents one error recorded during a scan, tying an ErrorBase payload to a scan result, stage,
 * work type and severity. The static constructor maps every entry of ErrorBase.SealedHeirs to the
 * matching closed ScanError<T> type. The Create factories pick that type by name, compile and
 * cache a constructor delegate for it, compute a SHA1-based hash and return the instance.
 * Serialization goes through the formatter and converter named on the class, and the serialization
 * constructor stores the hash it is given instead of recomputing it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Security.Cryptography;
using AI.Common;
using AI.Domain.Scan.Enums;
using AI.Reflection.FluentILGenerator;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.ErrorInfo;
using Messages.Serialization.JsonConverters;
using Messages.Serialization.MessagePackFormatters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Utilities.Common;

namespace Messages.DataContracts.ScanError.Abstract
{
    [MessagePackObject]
    [MessagePackFormatter(typeof(ScanErrorFormatter))]
    [JsonConverter(typeof(ScanErrorConverter))]
    public abstract class ScanError : IScanError<Errors.Abstract.ErrorBase>
    {
        /// <summary>
        /// Same keys as ErrorBase.SealedHeirs; a key mapped to heir type X maps here to
        /// ScanError&lt;X&gt;.
        /// </summary>
        public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }

        static ScanError()
        {
            var thisType = typeof(ScanError<>);
            ScanError.SealedHeirs = Errors.Abstract.ErrorBase.SealedHeirs.ToDictionary(
                x => x.Key, x => thisType.MakeGenericType(x.Value)
            );
            ScanError._scanErrorCtors = new ConcurrentDictionary<string, Func<Guid, byte[], Guid, string, Errors.Abstract.ErrorBase, string, Stage, WorkType, string, bool, ErrorLevel, ScanError>>();
            ScanError._locker = new object();
        }

        /// <summary>
        /// Resolves the error's Type from its ErrorType string, throwing ArgumentException when it
        /// is unknown, then defers to the Type-based overload, which looks the type up again by its
        /// Name; both lookups succeed only when the SealedHeirs key equals the type's Name.
        /// </summary>
        public static ScanError Create(
            IErrorInfo<Errors.Abstract.ErrorBase> errorInfo,
            Guid scanResultId,
            Stage scanStage,
            WorkType workType)
        {
            if (!Errors.Abstract.ErrorBase.SealedHeirs.TryGetValue(errorInfo.ErrorType, out var sealedType))
            {
                throw new ArgumentException($"Unknown error type '{errorInfo.ErrorType}'.");
            }

            return ScanError.Create(
                sealedType,
                errorInfo.Error,
                scanResultId,
                errorInfo.Message,
                scanStage,
                workType,
                errorInfo.PhysicalPath,
                errorInfo.IsCritical,
                errorInfo.Level);
        }

        public static ScanError Create(Type errorType, Errors.Abstract.ErrorBase error, Guid scanResultId, string message, Stage scanStage, WorkType workType, string primaryFile,
            bool isCritical = false, ErrorLevel level = ErrorLevel.Error)
        {
            // The Type must be a sealed heir registered under its Name, otherwise
            // ArgumentException is raised before anything is cached.
            if (!ScanError.SealedHeirs.TryGetValue(errorType.Name, out var sealedType))
            {
                throw new ArgumentException("Not supported error argument.", nameof(error));
            }

            // The first call for a type builds the delegate; later calls reuse the cached one and
            // skip reflection.
            if (!_scanErrorCtors.TryGetValue(errorType.Name, out var ctor))
            {
                // Finds the ScanError<T> constructor whose fifth parameter is the concrete error
                // type.
                var info = sealedType.GetConstructor(new[] { typeof(Guid), typeof(byte[]), typeof(Guid), typeof(string), errorType, typeof(string), typeof(Stage), typeof(WorkType), typeof(string), typeof(bool), typeof(ErrorLevel) });
                // The dynamic method takes ErrorBase rather than the concrete type, so one
                // delegate signature fits every heir; the final true skips visibility checks for
                // the emitted code.
                var dynamicMethod = new DynamicMethod($"ErrorInfo<{errorType.Name}>_Ctor", sealedType, new[] { typeof(Guid), typeof(byte[]), typeof(Guid), typeof(string), typeof(Errors.Abstract.ErrorBase), typeof(string), typeof(Stage), typeof(WorkType), typeof(string), typeof(bool), typeof(ErrorLevel) }, true);
                // Pushes all eleven arguments in order, casting the fifth to the concrete error
                // type so Newobj gets the parameter type it expects; a payload of another type
                // fails the cast when the delegate runs.
                dynamicMethod.GetILGenerator().Fluent()
                    .Ldarg_0()
                    .Ldarg_1()
                    .Ldarg_2()
                    .Ldarg_3()
                    .Ldarg_S(4).Castclass(errorType)
                    .Ldarg_S(5)
                    .Ldarg_S(6).Ldarg_S(7).Ldarg_S(8).Ldarg_S(9)
                    .Ldarg_S(10)
                    .Newobj(info).Ret();
                ctor = (Func<Guid, byte[], Guid, string, Errors.Abstract.ErrorBase, string, Stage, WorkType, string, bool, ErrorLevel, ScanError>)
                    dynamicMethod.CreateDelegate(typeof(Func<Guid, byte[], Guid, string, Errors.Abstract.ErrorBase, string, Stage, WorkType, string, bool, ErrorLevel, ScanError>));

                // Two threads can build a delegate for the same type at once; ContainsKey under
                // the lock keeps only the first, because IDictionary.Add throws on a duplicate
                // key, and the other thread still uses the delegate it built.
                lock (ScanError._locker)
                {
                    if (!ScanError._scanErrorCtors.ContainsKey(errorType.Name))
                    {
                        ScanError._scanErrorCtors.Add(errorType.Name, ctor);
                    }
                }
            }

            byte[] hash;
            // Hashes the same fields in the same order as GetHashInternal, so errors made here and
            // by the ScanResult constructor get equal hashes for equal content; Id and PrimaryFile
            // are left out, so errors differing only in those hash alike.
            using (var hashComputer = new HashCodeComputer(SHA1.Create()))
            {
                var computer = hashComputer.Add(errorType.Name, false);
                error?.ComputeHash(computer);
                computer.Add(scanResultId.ToByteArray()).Add(message, false).Add((int)scanStage).Add((int)workType).Add(isCritical).Add((byte)level);
                hash = hashComputer.GetHash();
            }
            
            // Each call gets a fresh Id, and ErrorType is stored as the type's Name, the same
            // string used as the cache key.
            return ctor(Guid.NewGuid(), hash, scanResultId, errorType.Name, error, message, scanStage, workType, primaryFile, isCritical, level);
        }

        /// <summary>
        /// Used when deserializing and by Create; every value, Hash included, is stored as given.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        [SerializationConstructor]
        protected ScanError(Guid id, byte[] hash, Guid scanResultId, string errorType, Errors.Abstract.ErrorBase error, string message, Stage scanStage, WorkType workType, string primaryFile, bool isCritical, ErrorLevel level)
        {
            this.Id = id;
            this.Hash = hash;
            this.ScanResultId = scanResultId;
            this.ErrorType = errorType;
            this.Error = error;
            this.Message = message;
            this.IsCritical = isCritical;
            this.ScanStage = scanStage;
            this.WorkType = workType;
            this.PrimaryFile = primaryFile;
            this.Level = level;
        }

        /// <summary>
        /// ErrorType comes from the runtime type of error, so error must not be null here.
        /// </summary>
        protected ScanError(ScanResult scanResult, Errors.Abstract.ErrorBase error, string message, Stage scanStage, WorkType workType, string primaryFile, bool isCritical = false, ErrorLevel level = ErrorLevel.Error)
        {
            this.Id = Guid.NewGuid();
            this.ScanResultId = scanResult.Id;
            this.ErrorType = error.GetType().Name;
            this.Error = error;
            this.Message = message;
            this.IsCritical = isCritical;
            this.ScanStage = scanStage;
            this.WorkType = workType;
            this.PrimaryFile = primaryFile;
            this.Level = level;
            // Must stay last, because GetHashInternal reads the properties assigned above.
            this.Hash = this.GetHashInternal();
        }

        private static readonly object _locker;
        /// <summary>
        /// Static cache of compiled constructors keyed by error type name, shared by every caller
        /// of Create.
        /// </summary>
        private static IDictionary<string, Func<Guid, byte[], Guid, string, Errors.Abstract.ErrorBase, string, Stage, WorkType, string, bool, ErrorLevel, ScanError>> _scanErrorCtors { get; }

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

        /// <summary>
        /// Key 4 is used by the typed Error property of ScanError&lt;T&gt;, not by this class.
        /// </summary>
        [Key(5)]
        [JsonProperty("message")]
        [JsonConverter(typeof(EscapeNullByteConverter))]
        public string Message { get; }

        [Key(6)]
        [JsonProperty("scanStage")]
        [JsonConverter(typeof(StringEnumConverter))]
        public Stage ScanStage { get; }

        [Key(7)]
        [JsonProperty("workType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public WorkType WorkType { get; }

        /// <summary>
        /// The only settable property; it is excluded from Hash and from ScanError&lt;T&gt;
        /// equality, so changing it leaves both unchanged.
        /// </summary>
        [Key(8)]
        [JsonProperty("primaryFile")]
        [JsonConverter(typeof(EscapeNullByteConverter))]
        public string PrimaryFile { get; set; }

        [Key(9)]
        [JsonProperty("isCritical")]
        public bool IsCritical { get; }

        [Key(10)]
        [JsonProperty("level")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ErrorLevel Level { get; }

        /// <summary>
        /// Not serialized here; ScanError&lt;T&gt; serializes it under key 4 with its concrete
        /// type.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public Errors.Abstract.ErrorBase Error { get; }

        [IgnoreMember]
        [JsonIgnore]
        public bool UseLocalization => this.Error?.UseLocalization ?? false;

        /// <summary>
        /// Passes Message as both arguments of FormatErrorMessage and falls back to the raw Message
        /// when Error or the formatted result is null.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public string FormattedErrorMessage => this.Error?.FormatErrorMessage(this.Message, this.Message) ?? this.Message;

        /// <summary>
        /// Hash for the ScanResult-based constructor; any change here must be mirrored in Create,
        /// which hashes the same fields inline.
        /// </summary>
        private byte[] GetHashInternal()
        {
            using (var hashComputer = new HashCodeComputer(SHA1.Create()))
            {
                var computer = hashComputer.Add(this.ErrorType, false);
                this.Error?.ComputeHash(computer);
                computer
                    .Add(this.ScanResultId.ToByteArray())
                    .Add(this.Message, false)
                    .Add((int)this.ScanStage)
                    .Add((int)this.WorkType)
                    .Add(this.IsCritical)
                    .Add((byte)this.Level);
                return computer.GetHash();
            }
        }
    }
}
