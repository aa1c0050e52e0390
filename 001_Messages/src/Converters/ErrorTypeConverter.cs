/*
 * Picks the concrete ErrorBase subtype for a JSON token by reading its "ErrorType" string, looking
 * that string up in ErrorBase.SealedHeirs and then converting the token to the type it finds.
 */
using Messages.Errors;
using Utilities.Serialization.Json.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Messages.Converters
{
    internal sealed class ErrorTypeConverter : ConditionalResolveConverter<ErrorBase>
    {
        #region Methods
        public override ErrorBase GetConcreteItem(JToken itemToken)
        {
            var itemType = itemToken["ErrorType"].ToObject<string>();

            // A name with no entry in the table is rejected here; no default subtype is used.
            if (!ErrorBase.SealedHeirs.TryGetValue(itemType, out var concreateType))
            {
                throw new JsonSerializationException("Not supported error type \"" + itemType + "\" argument.");
            }

            return (ErrorBase)itemToken.ToObject(concreateType);
        }
        #endregion
    }
}
