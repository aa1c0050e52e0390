/*
 * Property marker that JsonTraceIgnoreResolver uses to keep properties out of JSON reading and
 * writing.
 */
using System;

namespace Utilities.Serialization.Json.Attributes;

[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
public class JsonTraceIgnoreAttribute : Attribute
{
    public JsonTraceIgnoreAttribute()
    {
    }
}
