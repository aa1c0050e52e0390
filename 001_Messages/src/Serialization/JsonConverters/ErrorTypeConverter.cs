/*
 * Rebuilds a concrete ErrorBase subclass from JSON. It reads the token's ErrorType property and
 * deserializes the whole token into the type that ErrorBase.SealedHeirs maps that name to.
 */
using System;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utilities.Serialization.Json.Converters;

namespace Messages.Serialization.JsonConverters
{
	internal sealed class ErrorTypeConverter : ConditionalResolveConverter<ErrorBase>
	{
		public override ErrorBase GetConcreteItem(JToken itemToken)
		{
			string errorType = itemToken[nameof(ErrorBase.ErrorType)].ToObject<string>();

			if (errorType != null && ErrorBase.SealedHeirs.TryGetValue(errorType, out Type type))
			{
				return (ErrorBase)itemToken.ToObject(type);
			}

			// A null ErrorType, or a name that SealedHeirs does not contain, ends here.
			throw new JsonSerializationException($"Not supported error type \"{errorType}\" argument.");
		}
	}
}
