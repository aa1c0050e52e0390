/*
 * Base for expression nodes whose ToString renders the node as indented JSON through one shared
 * RvpExpressionJsonConverter, passed in explicitly because this class carries no JsonConverter
 * attribute.
 */
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents base class for any RvpExpression.
    /// </summary>
    [MessagePackObject]
    public class RvpExpressionBase : IRvpExpression
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented, _toStringConverter);
        }

        private static readonly RvpExpressionJsonConverter _toStringConverter = new RvpExpressionJsonConverter();
    }
}
