/*
 * Records which properties of a derived object changed, so they can be sent as a compact JSON
 * delta and applied elsewhere. Recording stays off until EnableTracker creates the dictionary.
 * Before that the Track methods record nothing, though TrackExchangeValue still assigns the new
 * value. Setters pass the caller's member name as the key. GetDelta turns the stored values into
 * JSON, and PopulateDelta applies incoming JSON without recording it as new changes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Messages.DataContracts.Common;

public abstract class DeltaBase
{
    /// <summary>
    /// Guards the tracking dictionary, so every read or write of its entries happens under this
    /// lock.
    /// </summary>
    private readonly object _dataLocker;
    private Dictionary<string, object> _propertiesData;

    protected DeltaBase()
    {
        _dataLocker = new object();
    }

    protected void TrackChange(object value, [CallerMemberName] string propertyName = null)
    {
        if (_propertiesData is { } localDict)
            lock (_dataLocker)
            {
                localDict[propertyName] = value;
            }
    }

    protected void TrackExchangeValue(ref int value, int newValue, [CallerMemberName] string propertyName = null)
    {
        // The right operand reads value after the exchange, so this compares the old value with
        // newValue. Setting 5 over 5 still stores 5 but records nothing.
        if (Interlocked.Exchange(ref value, newValue) != value)
            if (_propertiesData is { } localDict)
                lock (_dataLocker)
                {
                    localDict[propertyName] = newValue;
                }
    }

    protected void TrackExchangeValue(ref long value, long newValue, [CallerMemberName] string propertyName = null)
    {
        if (Interlocked.Exchange(ref value, newValue) != value)
            if (_propertiesData is { } localDict)
                lock (_dataLocker)
                {
                    localDict[propertyName] = newValue;
                }
    }

    protected void TrackExchangeValue<T>(ref T value, T newValue, [CallerMemberName] string propertyName = null)
        where T : class
    {
        if (!ReferenceEquals(Interlocked.Exchange(ref value, newValue), value))
            if (_propertiesData is { } localDict)
                lock (_dataLocker)
                {
                    localDict[propertyName] = newValue;
                }
    }

    public void EnableTracker()
    {
        // Replaces any existing dictionary, so calling it again discards changes already recorded.
        _propertiesData = new Dictionary<string, object>();
    }

    public void ResetTracker()
    {
        if (_propertiesData is { } localDict)
            lock (_dataLocker)
            {
                localDict.Clear();
            }
    }

    public string GetDelta(bool resetTracker)
    {
        var result = new JObject();
        if (_propertiesData is { } localDict)
            lock (_dataLocker)
            {
                CalculateDeltaInternal(result, localDict, resetTracker);
            }

        return result.ToString(Formatting.None);
    }

    public void PopulateDelta(string delta)
    {
        // Detaching the dictionary stops the setters that PopulateObject runs from recording the
        // incoming values. Tracking is then turned back on with an empty dictionary, so unsent
        // changes recorded before this call are lost.
        var propData = Interlocked.Exchange(ref _propertiesData, null);

        JsonConvert.PopulateObject(delta, this,
            new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });

        if (propData is not null) EnableTracker();
    }

    private static void CalculateDeltaInternal(JObject result, Dictionary<string, object> dict, bool resetTracker)
    {
        // A nested DeltaBase adds only its own recorded changes, and the reset flag is passed down
        // to it.
        foreach (var pair in dict)
            if (pair.Value is DeltaBase nestedExtended)
                result[pair.Key] = JToken.Parse(nestedExtended.GetDelta(resetTracker));
            else
                result[pair.Key] = pair.Value is null ? JValue.CreateNull() : JToken.FromObject(pair.Value);

        if (resetTracker)
            dict.Clear();
    }
}
