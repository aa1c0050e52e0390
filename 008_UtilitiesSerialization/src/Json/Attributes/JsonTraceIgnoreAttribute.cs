using System;

namespace Utilities.Serialization.Json.Attributes
{
    /// <summary>
    /// If the property has this attribute, the JsonTraceIgnoreResolver will
    /// ignore the following property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class JsonTraceIgnoreAttribute : Attribute
    {
    }
}
