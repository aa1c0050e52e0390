/*
 * Wraps an ErrorBase payload with its message, criticality, file path and level, for JSON and
 * MessagePack transport. The static constructor pairs each concrete error class name from
 * ErrorBase.SealedHeirs with a closed ErrorInfo<T> type. Create uses that table to build the
 * matching generic wrapper when only the runtime Type and an untyped error object are known. It
 * compiles each closed type's constructor once as a dynamic method and caches it by error name.
 * ErrorInfo<T> adds the strongly typed Error property that serializers write under key 1, since
 * the base class keeps Error out of both formats.
 */
using System;
using AI.Common;
using AI.Reflection.FluentILGenerator;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Messages.DataContracts;
using HashCode = AI.Common.HashCode;
using Messages.DataContracts.ScanError;

namespace Messages.Errors {

	[MessagePackObject]
	public abstract class ErrorInfo : IErrorInfo<ErrorBase>, IEquatable<IErrorInfo<ErrorBase>> {

		public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }

		static ErrorInfo() {
			// MakeGenericType checks the ErrorInfo<T> constraints, so a registered heir that does
			// not implement IEquatable<ErrorBase> makes this type initializer throw.
			var thisType = typeof(ErrorInfo<>);
			SealedHeirs = ErrorBase
				.SealedHeirs
				.ToDictionary(static x => x.Key, x => thisType.MakeGenericType(x.Value));
		}

		public static ErrorInfo Create(Type errorType, object error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error) {
			// Lookup is by simple type name, so Create(typeof(CoreCrushedError), ...) resolves
			// ErrorInfo<CoreCrushedError>; an unregistered type falls through to the
			// ArgumentException below.
			if (SealedHeirs.TryGetValue(errorType.Name, out var infoType)) {
				if (!_errorInfoCtors.TryGetValue(errorType.Name, out var ctor)) {
					var errorTypeCtor = infoType.GetConstructor(new[] { typeof(string), errorType, typeof(string), typeof(bool), typeof(string), typeof(ErrorLevel) });
					// The emitted body pushes the six arguments in order and casts the object
					// argument to errorType, then calls the six-parameter ErrorInfo<T>
					// constructor. A non-null error of another type makes the cast throw
					// InvalidCastException, while null passes the cast unchanged.
					var method = new DynamicMethod($"ErrorInfo<{errorType.Name}>_Ctor", infoType, new[] { typeof(string), typeof(object), typeof(string), typeof(bool), typeof(string), typeof(ErrorLevel) }, true);
					method
						.GetILGenerator()
						.Fluent()
						.Ldarg_0()
						.Ldarg_1()
						.Castclass(errorType)
						.Ldarg_2()
						.Ldarg_3()
						.Ldarg_S(4)
						.Ldarg_S(5)
						.Newobj(errorTypeCtor)
						.Ret();
					ctor = (Func<string, object, string, bool, string, ErrorLevel, ErrorInfo>) method.CreateDelegate(
						typeof(Func<string, object, string, bool, string, ErrorLevel, ErrorInfo>));
				    // Two threads may both compile a delegate for the same name; the lock lets
				    // only the first be stored, while each caller still uses the one it built.
				    lock (_locker) {
				        if (!_errorInfoCtors.ContainsKey(errorType.Name))
				            _errorInfoCtors.Add(errorType.Name, ctor);
				    }
                }
                return ctor(errorType.Name, error, message, isCritical, physicalPath, level);
			}
			throw new ArgumentException("Not supported error argument.", nameof(error));
		}

		private static object _locker = new object();
		private static IDictionary<string, Func<string, object, string, bool, string, ErrorLevel, ErrorInfo>> _errorInfoCtors { get; }
			= new ConcurrentDictionary<string, Func<string, object, string, bool, string, ErrorLevel, ErrorInfo>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Used by serializers and by the delegates Create builds; it assigns values as given, with
		/// no null or registration check.
		/// </summary>
		[JsonConstructor]
		[SerializationConstructor]
		public ErrorInfo(
			string errorType,
			ErrorBase error,
			string message,
			bool isCritical,
			string physicalPath = null,
			ErrorLevel level = ErrorLevel.Error) {
			ErrorType = errorType;
			Error = error;
			Message = message;
			IsCritical = isCritical;
			PhysicalPath = physicalPath;
			Level = level;
		}

		public ErrorInfo(
			ErrorBase error,
			string message,
			bool isCritical,
			string physicalPath = null,
			ErrorLevel level = ErrorLevel.Error) {
			// Unlike the constructor above, this one derives ErrorType from the runtime class name
			// and rejects null or unregistered errors.
			if (error == null)
				throw new ArgumentException("Not supported error argument (can't be null).", nameof(error));
			var errorType = error.GetType().Name;
			if (!ErrorBase.SealedHeirs.ContainsKey(errorType))
				throw new ArgumentException("Not supported error argument (not registred).", nameof(error));
			ErrorType = errorType;
			Error = error;
			Message = message;
			IsCritical = isCritical;
			PhysicalPath = physicalPath;
			Level = level;
		}

		[Key(0)]
		public string ErrorType { get; }

		/// <summary>
		/// Kept out of both formats here; ErrorInfo&lt;T&gt; hides it with a typed Error that
		/// carries the payload under MessagePack key 1.
		/// </summary>
		[JsonIgnore]
		[IgnoreMember]
		public ErrorBase Error { get; }

		[Key(2)]
		[JsonProperty(PropertyName = "ErrorMessage")]
		public string Message { get; }

		[Key(3)]
		public bool IsCritical { get; }

		[Key(4)]
		public string PhysicalPath { get; }

		[JsonConverter(typeof(StringEnumConverter))]
		[Key(5)]
		public ErrorLevel Level { get; }

		/// <summary>
		/// Seeds from the payload's hash; ErrorType is left out of the hash, though the equality
		/// below compares it.
		/// </summary>
		public override int GetHashCode() {
		    var hash = new HashCode(Error.GetHashCode());
		    hash = hash.Add(Message, StringComparer.Ordinal);
		    hash = hash.Add(PhysicalPath, StringComparer.Ordinal);
		    hash = hash.Add(IsCritical);
		    return (int) hash.Add((byte) Level);
		}

		bool IEquatable<IErrorInfo<ErrorBase>>.Equals(IErrorInfo<ErrorBase> other)
			=> other != null && IsCritical == other.IsCritical && Level == other.Level && string.Equals(ErrorType, other.ErrorType, StringComparison.Ordinal) &&
			   string.Equals(Message, other.Message, StringComparison.Ordinal) && string.Equals(PhysicalPath, other.PhysicalPath, StringComparison.Ordinal) &&
			   Error.Equals(other.Error);
	}

	[MessagePackObject]
	public sealed class ErrorInfo<T> : ErrorInfo, IErrorInfo<T>, IEquatable<ErrorInfo> where T : ErrorBase, IEquatable<ErrorBase> {
		
		[JsonConstructor]
		[SerializationConstructor]
		public ErrorInfo(
			string errorType,
			T error,
			string message,
			bool isCritical,
			string physicalPath = null,
			ErrorLevel level = ErrorLevel.Error)
		    : base(errorType, error, message, isCritical, physicalPath, level) { }

		public ErrorInfo(
			T error,
			string message,
			bool isCritical,
			string physicalPath = null,
			ErrorLevel level = ErrorLevel.Error)
		    : base(error, message, isCritical, physicalPath, level) { }

		[Key(1)]
		public new T Error => (T) base.Error;

		/// <summary>
		/// Unlike the base hash, this one includes ErrorType and omits PhysicalPath, matching the
		/// equality below, which also ignores the path.
		/// </summary>
		public override int GetHashCode() {
		    var hash = new HashCode(398059167);
		    hash = hash.AddText(ErrorType, StringComparer.Ordinal);
		    hash = hash.Add(Error);
		    hash = hash.Add(Message, StringComparer.Ordinal);
		    hash = hash.Add(IsCritical);
		    return (int) hash.Add((byte) Level);
		}

		/// <summary>
		/// Requires the other info to be the same closed ErrorInfo&lt;T&gt;, so wrappers of
		/// different payload classes never compare equal.
		/// </summary>
		bool IEquatable<ErrorInfo>.Equals(ErrorInfo other)
			=> other is ErrorInfo<T> errorInfo && IsCritical == errorInfo.IsCritical && Level == errorInfo.Level && string.Equals(ErrorType, errorInfo.ErrorType, StringComparison.Ordinal) &&
			   string.Equals(Message, errorInfo.Message, StringComparison.Ordinal) && Error.Equals(errorInfo.Error);

	}

}
