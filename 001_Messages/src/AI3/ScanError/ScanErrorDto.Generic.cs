/*
 * Wraps an error detail in a scan error that adds a type name, message, critical flag, optional
 * physical path and level. The abstract base holds the values, and the sealed generic subclass
 * types the detail and carries it under MessagePack key 1. Create builds that subclass for a
 * detail type known only at run time, using one cached, dynamically built constructor per name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using AI.Reflection.FluentILGenerator;
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError;

[MessagePackObject]
public abstract class ScanErrorDto : IScanErrorDto<ErrorDetailsDto>
{
	private static readonly object _locker;

	/// <summary>
	/// Maps each registered detail name to ScanErrorDto&lt;T&gt; closed over its detail type, such
	/// as ProxyError to ScanErrorDto&lt;ProxyErrorDto&gt;.
	/// </summary>
	public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }
	private static IDictionary<string, Func<string, object, string, bool, string?, ErrorLevel, ScanErrorDto>> _errorInfoCtors { get; }

	static ScanErrorDto()
	{
		var thisType = typeof(ScanErrorDto<>);
		SealedHeirs = ErrorDetailsDto.SealedHeirs.ToDictionary(x => x.Key, x => thisType.MakeGenericType(x.Value));
		_errorInfoCtors =
			new ConcurrentDictionary<string, Func<string, object, string, bool, string?, ErrorLevel, ScanErrorDto>>(
				StringComparer.OrdinalIgnoreCase);
		_locker = new object();
	}

	public static ScanErrorDto Create(Type errorType, object error, string message, bool isCritical,
		string? physicalPath = null, ErrorLevel level = ErrorLevel.Error)
	{
		// Strips the suffix, so AuthFailedDto becomes AuthFailed; other names pass unchanged.
		var errorTypeName = errorType.Name.EndsWith("Dto")
			? errorType.Name[..^("Dto".Length)]
			: errorType.Name;
		if (SealedHeirs.TryGetValue(errorTypeName, out var siType))
		{
			// Racing threads may each build a delegate; each uses its own and only the first is
			// stored.
			if (!_errorInfoCtors.TryGetValue(errorTypeName, out var @delegate))
			{
				// Finds the subclass constructor that takes the detail as its concrete type.
				var ctor = siType.GetConstructor(new[]
				{
					typeof(string),
					errorType,
					typeof(string),
					typeof(bool),
					typeof(string),
					typeof(ErrorLevel)
				});
				// Taking the detail as object lets one delegate type serve every detail type.
				var dm = new DynamicMethod($"ErrorInfo<{errorType.Name}>_Ctor", siType, new[]
				{
					typeof(string),
					typeof(object),
					typeof(string),
					typeof(bool),
					typeof(string),
					typeof(ErrorLevel)
				}, true);
				var ilGeneratorFluent = dm.GetILGenerator().Fluent();
				// Casts the second argument to errorType: a detail of another type throws
				// InvalidCastException, while null passes.
				ilGeneratorFluent
					.Ldarg_0()
					.Ldarg_1()
					.Castclass(errorType)
					.Ldarg_2()
					.Ldarg_3()
					.Ldarg_S(4)
					.Ldarg_S(5)
					.Newobj(ctor)
					.Ret();

				@delegate = (Func<string, object, string, bool, string?, ErrorLevel, ScanErrorDto>)dm
					.CreateDelegate(typeof(Func<string, object, string, bool, string?, ErrorLevel, ScanErrorDto>));
				// IDictionary.Add throws on a duplicate key, hence the check under the lock.
				lock (_locker)
					if (!_errorInfoCtors.ContainsKey(errorTypeName))
						_errorInfoCtors.Add(errorTypeName, @delegate);
			}

			// The stripped name becomes ErrorType.
			return @delegate(errorTypeName, error, message, isCritical, physicalPath, level);
		}

		throw new ArgumentException("Not supported error argument.", nameof(error));
	}

	[JsonConstructor]
	[SerializationConstructor]
	protected ScanErrorDto(string errorType, ErrorDetailsDto error, string message, bool isCritical,
		string? physicalPath = null, ErrorLevel level = ErrorLevel.Error)
	{
		ErrorType = errorType;
		Error = error;
		Message = message;
		IsCritical = isCritical;
		PhysicalPath = physicalPath;
		Level = level;
	}

	/// <summary>
	/// Takes the name from the detail itself: a ProxyErrorDto gives ProxyError, which must be in
	/// ErrorDetailsDto.SealedHeirs.
	/// </summary>
	protected ScanErrorDto(ErrorDetailsDto error, string message, bool isCritical, string? physicalPath = null,
		ErrorLevel level = ErrorLevel.Error)
	{
		if (error == null)
			throw new ArgumentException("Not supported error argument (can't be null).", nameof(error));

		var errorType = error.GetType().Name;
		if (errorType.EndsWith("Dto"))
			errorType = errorType[..^3];

		if (!ErrorDetailsDto.SealedHeirs.ContainsKey(errorType))
			throw new ArgumentException("Not supported error argument (not registred).", nameof(error));

		ErrorType = errorType;
		Error = error;
		Message = message;
		IsCritical = isCritical;
		PhysicalPath = physicalPath;
		Level = level;
	}

	#region IScanErrorDto Members

	[Key(0)]
	public string ErrorType { get; }

	/// <summary>
	/// ScanErrorDto&lt;T&gt;.Error supplies key 1 instead, with the concrete type.
	/// </summary>
	[JsonIgnore]
	[IgnoreMember]
	public ErrorDetailsDto Error { get; }

	[Key(2)]
	[JsonProperty(PropertyName = "ErrorMessage")]
	public string Message { get; }

	[Key(3)]
	public bool IsCritical { get; }

	[Key(4)]
	public string? PhysicalPath { get; }

	/// <summary>
	/// JSON writes the enum name, not its number.
	/// </summary>
	[Key(5)]
	[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
	public ErrorLevel Level { get; }

	#endregion
}

[MessagePackObject]
public sealed class ScanErrorDto<T> : ScanErrorDto, IScanErrorDto<T>
	where T : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public ScanErrorDto(string errorType, T error, string message, bool isCritical, string? physicalPath = null,
		ErrorLevel level = ErrorLevel.Error) : base(errorType, error, message, isCritical, physicalPath, level)
	{
	}

	public ScanErrorDto(T error, string message, bool isCritical, string? physicalPath = null,
		ErrorLevel level = ErrorLevel.Error) : base(error, message, isCritical, physicalPath, level)
	{
	}

	#region IScanErrorDto<T> Members

	/// <summary>
	/// The cast holds because this class's constructors accept only T.
	/// </summary>
	[Key(1)]
	public new T Error => (T)base.Error;

	#endregion
}
