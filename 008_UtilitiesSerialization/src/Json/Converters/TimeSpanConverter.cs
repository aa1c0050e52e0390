/*
 * Writes TimeSpan values, or strings that parse as TimeSpan, as duration strings like
 * PT01H02M03.004S and reads them back with a one-pass character state machine. WriteJson moves the
 * sign to the front and always emits hours, minutes, seconds and three millisecond digits, adding
 * a day part only when it is nonzero. ParseIsoSpan gathers digits into a running value and assigns
 * it to a component when the matching designator arrives, while the Context enum records which
 * designator may come next.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Utilities.Serialization.Json.Converters
{
    /// <summary>
    /// Convert timespans to/from json<br />
    /// JSON: [-]P[dddD]THHHMMMSS.mmmS
    /// </summary>
    /// mmm  = milliseconds value (3 digits)
    /// SS   = seconds value (2 digits)
    /// MM   = minutes value (2 digits)
    /// HH   = hours value (2 digits)
    /// ddd  = days value (any digits, written only when not zero)
    public sealed class TimeSpanConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            TimeSpan toSpan;

            if (value is TimeSpan span)
            {
                toSpan = span;
            }
            else if (value is string s)
            {
                // Strings use TimeSpan's invariant-culture format, e.g. "1.02:03:04" is one day,
                // two hours, three minutes and four seconds.
                if (!TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out toSpan))
                    throw new JsonWriterException("Bad string");
            }
            else
            {
                throw new JsonWriterException($"Bad type: {value?.GetType()}");
            }

            var neg = string.Empty;
            // Components of a negative span are negative, so the span is flipped and the sign
            // written once: minus 90 minutes becomes -PT01H30M00.000S.
            if (toSpan < TimeSpan.Zero)
            {
                toSpan = -toSpan;
                neg = "-";
            }

            // Hours stay below 24 because whole days go into the D part, e.g. 26 hours writes
            // P1DT02H00M00.000S.
            writer.WriteValue(toSpan.Days != 0
                ? $"{neg}P{toSpan.Days}DT{toSpan.Hours:00}H{toSpan.Minutes:00}M{toSpan.Seconds:00}.{toSpan.Milliseconds:000}S"
                : $"{neg}PT{toSpan.Hours:00}H{toSpan.Minutes:00}M{toSpan.Seconds:00}.{toSpan.Milliseconds:000}S");
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string text = reader.Value?.ToString();
            TimeSpan result;

            // A null token or blank text gives TimeSpan.Zero instead of an error.
            if (!string.IsNullOrWhiteSpace(text))
            {
                result = ParseIsoSpan(text);
            }
            else
            {
                result = default;
            }

            return result;
        }
        
        private static TimeSpan ParseIsoSpan(string isoSpanString)
        {
            bool isNegative = false;

            var currContext = Context.None;

            int days = 0;
            int hours = 0;
            int minutes = 0;
            int seconds = 0;
            int millis = 0;
            int value = 0;

            int mCount = 0; // = strlen(millis)

            const string badJson = "Bad json string: ";           
            foreach (char c in isoSpanString)
            {
                switch (c)
                {
                    // A minus sign counts only before any designator; anywhere else it falls to
                    // default and is ignored.
                    case '-' when currContext == 0:
                        isNegative = true;
                        continue;
                    case 'P':
                        currContext = Context.Days;
                        continue;
                    case 'T' when currContext == Context.Days:
                        currContext = Context.Hours;
                        continue;
                    case 'D':
                        if (currContext != Context.Days)
                        {
                            throw new JsonReaderException(badJson + isoSpanString);
                        }

                        days = value;
                        value = 0;
                        // Jumps straight to Hours, so the T in P1DT... no longer matches its
                        // guarded case and is skipped by default.
                        currContext = Context.Hours;
                        continue;
                    case 'H':
                        if (currContext != Context.Hours)
                        {
                            throw new JsonReaderException(badJson + isoSpanString);
                        }

                        hours = value;
                        value = 0;
                        currContext = Context.Minutes;
                        continue;
                    // Minutes are accepted only right after H, so PT5M throws; every valid string
                    // names hours and minutes.
                    case 'M':
                        if (currContext != Context.Minutes)
                        {
                            throw new JsonReaderException(badJson + isoSpanString);
                        }

                        minutes = value;
                        value = 0;
                        currContext = Context.Seconds;
                        continue;
                    case '.' when currContext == Context.Seconds:
                        seconds = value;
                        value = 0;
                        currContext = Context.Millis;
                        continue;
                    // S ends either a whole-seconds part (PT00H00M07S) or a fraction
                    // (PT00H00M07.25S).
                    case 'S':
                    {
                        switch (currContext)
                        {
                            case Context.Seconds:
                                seconds = value;
                                value = 0;
                                currContext = Context.Millis;
                                continue;
                            case Context.Millis:
                                // Scales a short fraction to milliseconds: .5 gives 500, .25 gives
                                // 250, .004 gives 4.
                                millis = value * (mCount == 1 ? 100 : mCount == 2 ? 10 : 1);
                                value = 0;
                                currContext = Context.Millis;
                                continue;
                            default:
                                throw new JsonReaderException(badJson + isoSpanString);
                        }
                    }
                    default:
                    {
                        // Fraction digits are read as milliseconds, using at most three digits (a
                        // shorter fraction is scaled at 'S'), which matches the three digits WriteJson writes.
                        if ((char.IsDigit(c) && mCount < 3))
                        {
                            if (currContext == Context.Millis)
                            {
                                // можем получить на вход значения вида .012345 секунды (где 12як мс, 345як мкс), а нам нужно только 12 мс.
                                mCount++;
                            }

                            value = (value * 10) + (c - '0');
                        }
                        // Characters not handled above, such as other letters or extra fraction
                        // digits, are ignored without error.
                        break;
                    }
                }
            }

            // At least the M designator must have been seen; PT01H02M alone passes and yields zero
            // seconds.
            if (currContext is < Context.Seconds or Context.None)
            {
                throw new JsonReaderException(badJson + isoSpanString);
            }

            // The constructor normalises oversized parts, so PT00H90M00S becomes 1 hour 30
            // minutes.
            TimeSpan span = new TimeSpan(days, hours, minutes, seconds, millis);

            if (isNegative)
            {
                // The sign is applied after construction so it covers days through milliseconds
                // alike.
                return span.Negate();
            }

            return span;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType.IsAssignableTo(typeof(TimeSpan));
        }
        
        /// <summary>
        /// Declared in parse order; the end check relies on Seconds and Millis being the last two
        /// values.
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
    }
}
