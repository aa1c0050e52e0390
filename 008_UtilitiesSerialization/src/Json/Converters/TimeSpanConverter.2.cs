/*
 * Writes TimeSpan values, or strings that TimeSpan can parse, as ISO 8601-style duration strings,
 * and reads them back with a hand-written parser. WriteJson always emits hours, minutes, seconds
 * and three millisecond digits, adding a day part only when days are nonzero. ParseIsoSpan walks
 * the string once as a state machine whose Context says which component comes next. It accepts
 * components only in the order days, hours, minutes, seconds, milliseconds.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Utilities.Serialization.Json.Converters;

public sealed class TimeSpanConverter : JsonConverter
{
    /// <summary>
    /// Each letter stores the digits gathered so far into the component named by the current
    /// context, then moves the context on to the next component.
    /// </summary>
    private enum Context
    {
        None,
        Days,
        Hours,
        Minutes,
        Seconds,
        Millis
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        TimeSpan timeSpanValue;
        if (value is TimeSpan span)
            timeSpanValue = span;
        else if (value is string textValue)
        {
            if (!TimeSpan.TryParse(textValue, CultureInfo.InvariantCulture, out timeSpanValue))
                throw new JsonWriterException("Bad string");
        }
        else
            throw new JsonWriterException($"Bad type: {value?.GetType()}");

        // The sign is taken off so each component prints as a positive number, then placed in
        // front of the P.
        string sign = string.Empty;
        if (timeSpanValue < TimeSpan.Zero)
        {
            timeSpanValue = -timeSpanValue;
            sign = "-";
        }

        // Example: 1 day 2 h 3 min 4.005 s gives "P1DT02H03M04.005S", and minus 90 s gives
        // "-PT00H01M30.000S". Ticks below a millisecond are dropped.
        writer.WriteValue(timeSpanValue.Days != 0
            ? $"{sign}P{timeSpanValue.Days}DT{timeSpanValue.Hours:00}H{timeSpanValue.Minutes:00}M{timeSpanValue.Seconds:00}.{timeSpanValue.Milliseconds:000}S"
            : $"{sign}PT{timeSpanValue.Hours:00}H{timeSpanValue.Minutes:00}M{timeSpanValue.Seconds:00}.{timeSpanValue.Milliseconds:000}S");
    }

    /// <summary>
    /// A null or blank value reads as TimeSpan.Zero; any other token is turned into text and
    /// parsed.
    /// </summary>
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        => reader.Value?.ToString() is {} str && !string.IsNullOrWhiteSpace(str) ? ParseIsoSpan(str) : default(TimeSpan);

    private static TimeSpan ParseIsoSpan(string isoSpanString)
    {
        bool isNegative = false;
        Context ctx = Context.None;

        int daysValue = 0;
        int hoursValue = 0;
        int minutesValue = 0;
        int secondsValue = 0;
        int millisValue = 0;
        int millisCounted = 0;
        int currentValue = 0;
        const string ERROR_TEXT = "Bad json string: ";

        for (var i = 0; i < isoSpanString.Length; i++)
        {
            char element = isoSpanString[i];

            switch (element)
            {
                case '-':
                    if (ctx == Context.None)
                    {
                        isNegative = true;
                        continue;
                    }
                    break;
                case 'P':
                    ctx = Context.Days;
                    continue;
                case 'T':
                    // After a day part the context is already Hours, so this T falls through and
                    // is skipped as a non-digit. That way "PT" and "P1DT" both lead to hours.
                    if (ctx == Context.Days)
                    {
                        ctx = Context.Hours;
                        continue;
                    }
                    break;
                case 'D':
                    if (ctx != Context.Days)
                        throw new JsonReaderException(ERROR_TEXT + isoSpanString);
                    daysValue = currentValue;
                    currentValue = 0;
                    ctx = Context.Hours;
                    continue;
                case 'H':
                    if (ctx != Context.Hours)
                        throw new JsonReaderException(ERROR_TEXT + isoSpanString);
                    hoursValue = currentValue;
                    currentValue = 0;
                    ctx = Context.Minutes;
                    continue;
                case 'M':
                    // M always means minutes, so a calendar month part such as "P1M" arrives in
                    // the Days context and throws.
                    if (ctx != Context.Minutes)
                        throw new JsonReaderException(ERROR_TEXT + isoSpanString);
                    minutesValue = currentValue;
                    currentValue = 0;
                    ctx = Context.Seconds;
                    continue;
                case '.':
                    if (ctx == Context.Seconds)
                    {
                        secondsValue = currentValue;
                        currentValue = 0;
                        ctx = Context.Millis;
                        continue;
                    }
                    break;
                case 'S':
                    if (ctx != Context.Seconds && ctx != Context.Millis)
                        throw new JsonReaderException(ERROR_TEXT + isoSpanString);
                    // Without a fraction, the S closes the seconds and the context moves to Millis
                    // with zero milliseconds.
                    if (ctx == Context.Seconds)
                    {
                        secondsValue = currentValue;
                        currentValue = 0;
                        ctx = Context.Millis;
                        continue;
                    }

                    if (ctx == Context.Millis)
                    {
                        // Scales short fractions to milliseconds: ".05S" counts two digits with
                        // currentValue 5, giving 5 × 10 = 50 ms.
                        millisValue = currentValue * (millisCounted == 1 ? 100 : millisCounted == 2 ? 10 : 1);
                        currentValue = 0;
                        ctx = Context.Millis;
                        continue;
                    }
                    break;
            }
            // Only the first three fraction digits count, so ".1234" gives 123 ms; ".5" gives 500
            // ms, because shorter fractions are scaled at 'S'. Because millisCounted never resets,
            // any digits after that are dropped as well.
            if (Char.IsDigit(element) && millisCounted < 3)
            {
                if (ctx == Context.Millis)
                    millisCounted++;
                currentValue = currentValue * 10 + ((int)element - (int)'0');
            }
        }
        // Hours and minutes are required, but a string that ends right after the minutes is still
        // accepted, with zero seconds.
        if (ctx is Context.None or Context.Days or Context.Hours or Context.Minutes)
            throw new JsonReaderException(ERROR_TEXT + isoSpanString);
        // Trace of "-P1DT02H03M04.5S": the minus sets isNegative, D stores 1, T is skipped, H
        // stores 2, M stores 3, and the dot stores 4 seconds. The one fraction digit gives 500 ms
        // at S, and the result is negated.
        var result = new TimeSpan(daysValue, hoursValue, minutesValue, secondsValue, millisValue);
        return isNegative ? result.Negate() : result;
    }

    /// <summary>
    /// Claims only TimeSpan members; string members use it only when it is applied to them explicitly.
    /// </summary>
    public override bool CanConvert(Type objectType) => objectType.IsAssignableTo(typeof(TimeSpan));
}
