/*
 * StringEnumConverter with AllowIntegerValues set to false, so numeric enum input is rejected when
 * reading.
 */
using Newtonsoft.Json.Converters;
namespace Messages.Serialization.JsonConverters
{
    public class StringEnumConverterNoIntValue : StringEnumConverter
    {
        public StringEnumConverterNoIntValue()
        {
            AllowIntegerValues = false;
        }
    }
}
