/*
 * A marker attribute that can only be placed on fields, such as enum members, and carries no data.
 */
using System;

namespace Messages.DataContracts.SwaggerDocumentationAttributes;

[AttributeUsage(AttributeTargets.Field)]
public class IgnoreEnumValueAttribute : Attribute
{
}
