/*
 * Tests the JSON converters and MessagePack reader extensions by round-tripping small values.
 * Holder wires one converter to each property, so a single JSON document exercises all of them
 * together. The MessagePack test serialises a nested dictionary and peeks into it by dotted path.
 */
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utilities.Serialization.Json.Converters;
using Utilities.Serialization.MessagePack.Extensions;

namespace Security.Tests.UtilitiesSerialization;

public class SerializationTests
{
    [Flags]
    public enum Access { None = 0, Read = 1, Write = 2, Execute = 4 }

    [Flags]
    public enum Mode { None = 0, Read = 1, Write = 2, ReadWrite = 3, Execute = 4 }

    private sealed class AccessConverter : AbstractEnumArrayAsStringConverter<Access>
    {
        /// <summary>
        /// Adds "rw" as an extra name for Read | Write, on top of the enum's own member names.
        /// </summary>
        public AccessConverter() => AdditionalParsingRules["rw"] = Access.Read | Access.Write;
    }

    public abstract class Shape { public string Kind { get; set; } }
    public sealed class Circle : Shape { public int Radius { get; set; } }
    public sealed class Square : Shape { public int Side { get; set; } }

    private sealed class ShapeConverter : ConditionalResolveConverter<Shape>
    {
        /// <summary>
        /// Chooses the concrete type from the Kind value: "circle" gives Circle and any other value
        /// gives Square.
        /// </summary>
        public override Shape GetConcreteItem(JToken itemToken) =>
            (string)itemToken["Kind"] == "circle" ? itemToken.ToObject<Circle>() : itemToken.ToObject<Square>();
    }

    public sealed class Holder
    {
        [JsonConverter(typeof(TimeSpanConverter))] public TimeSpan Timeout { get; set; }
        [JsonConverter(typeof(StringBoolArrayFlagsEnumConverter))] public Access Flags { get; set; }
        [JsonConverter(typeof(AccessConverter))] public Access Text { get; set; }
        /// <summary>
        /// Every element of Circles is read as Circle, with no type field needed in the JSON.
        /// </summary>
        [JsonConverter(typeof(AbstractionResolveConverter<Circle>))] public Shape[] Circles { get; set; }
        [JsonConverter(typeof(ShapeConverter))] public List<Shape> Shapes { get; set; }
    }

    [Fact]
    public void JsonConverters_WriteAndReadTheirFormats()
    {
        var json = JsonConvert.SerializeObject(new Holder { Timeout = new TimeSpan(1, 2, 3, 4, 5), Flags = Access.Read | Access.Execute });
        var parsed = JObject.Parse(json);

        // 1 day, 2 hours, 3 minutes, 4 seconds and 5 milliseconds become "P1DT02H03M04.005S", with
        // two-digit hours, minutes and seconds.
        Assert.Equal("P1DT02H03M04.005S", (string)parsed["Timeout"]);
        // Read | Execute is written as an array of four booleans, not as a number or a name.
        Assert.Equal(new[] { true, false, true, false }, parsed["Flags"].ToObject<bool[]>());

        var holder = JsonConvert.DeserializeObject<Holder>(
            "{'Timeout':'-PT01H30M00.250S','Flags':[true,true,false],'Text':'rw, Execute'," +
            "'Circles':[{'Radius':2}],'Shapes':[{'Kind':'circle','Radius':1},{'Kind':'square','Side':3}]}");

        // A leading minus sign makes the whole span negative: minus 1 hour, 30 minutes and 0.25
        // seconds.
        Assert.Equal(-new TimeSpan(0, 1, 30, 0, 250), holder.Timeout);
        // Fractional seconds need not have three digits: "01.5" reads as 1500 ms.
        Assert.Equal(TimeSpan.FromMilliseconds(1500), JsonConvert.DeserializeObject<Holder>("{'Timeout':'PT00H00M01.5S'}").Timeout);
        // Passing TimeSpanConverter for a type with no TimeSpan leaves its other properties read
        // as usual.
        Assert.Equal("square", JsonConvert.DeserializeObject<Square>("{'Kind':'square'}", new TimeSpanConverter()).Kind);
        Assert.Equal(Access.Read | Access.Write, holder.Flags);
        var flags = new StringBoolArrayFlagsEnumConverter();
        // Mode has a combined ReadWrite member, and the round trip still gives back Read |
        // Execute.
        Assert.Equal(Mode.Read | Mode.Execute, JsonConvert.DeserializeObject<Mode>(JsonConvert.SerializeObject(Mode.Read | Mode.Execute, flags), flags));
        // "rw, Execute" combines both names: the extra rule gives Read | Write, and Execute adds
        // the third flag.
        Assert.Equal(Access.Read | Access.Write | Access.Execute, holder.Text);
        Assert.Equal(2, Assert.IsType<Circle>(Assert.Single(holder.Circles)).Radius);
        Assert.Equal(new[] { typeof(Circle), typeof(Square) }, holder.Shapes.Select(s => s.GetType()));
    }

    [Fact]
    public void JsonConverters_RejectMalformedInput()
    {
        // A name that is neither an Access member nor an extra rule throws
        // JsonSerializationException.
        Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<Holder>("{'Text':'Read, Delete'}"));
        // A D after the T is refused with JsonReaderException; in the written form, days come
        // before the T.
        Assert.Throws<JsonReaderException>(() => JsonConvert.DeserializeObject<Holder>("{'Timeout':'PT5D'}"));
    }

    [Fact]
    public void PeekReader_FindsValueUnderPath_WithoutMovingTheReader()
    {
        var bytes = MessagePackSerializer.Serialize(new Dictionary<string, object>
        {
            ["name"] = "scan",
            ["items"] = new object[] { 1, 2, new Dictionary<string, object> { ["id"] = "third" } },
        });
        var reader = new MessagePackReader(bytes);

        // A bracketed segment such as [2] indexes into an array, while plain segments name map
        // keys.
        var peek = reader.CreatePeekPropertyReader("items.[2].id");

        Assert.Equal("third", peek.ReadString());
        // The peek works on its own copy, so the original reader has consumed nothing.
        Assert.Equal(0, reader.Consumed);
        // PathExists takes the segments as a list, with an array index given as a plain number
        // string.
        Assert.True(reader.PathExists(new[] { "items", "1" }));
        // Index 3 is past the end of the three-element array, so the path doesn't exist.
        Assert.False(reader.PathExists(new[] { "items", "3" }));
        Assert.False(CanPeek(bytes, "missing"));
        // Indexing into the string under name fails the same way as a missing key.
        Assert.False(CanPeek(bytes, "name.[0]"));
    }

    /// <summary>
    /// Reports whether CreatePeekPropertyReader succeeds, turning the InvalidOperationException it
    /// throws on an unresolvable path into false.
    /// </summary>
    private static bool CanPeek(byte[] bytes, string path)
    {
        var reader = new MessagePackReader(bytes);
        try
        {
            reader.CreatePeekPropertyReader(path);
            return true;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }
}
