/*
 * Validates security policies: every policy needs scopes, every scope needs rules, and each rule's
 * Field must name a property path of PolicyIssueProxy. Allowed paths come from reflection that
 * walks nested classes and enumerables recursively and builds dotted names.
 */
using System.Collections;

using Messages.DataContracts.SecurityPolicies;

using Utilities.Common.Extensions;
using System;

namespace Messages.Extensions;

public static class SecurityPoliciesExtensions
{
	public static bool IsValid(this SecurityPolicy[] policies, out string validationError)
	{
		if (policies.HaveEmptyProperties())
		{
			validationError = "Policy rules have empty properties";

			return false;
		}

		var fields = policies.SelectMany(x => x.Scopes)
		                     .SelectMany(x => x.Rules)
		                     .Select(x => x.Field);

		// Rebuilt on every call, and the empty parent name leaves top-level properties without a
		// prefix.
		var allowedFields = GetProperties(typeof(PolicyIssueProxy), string.Empty).ToHashSet();

		var unknownFields = fields.Where(x => allowedFields.Contains(x) == false)
		                          .ToArray();

		var hasUnknownFields = unknownFields.Any();

		// The message lists every unknown field joined by commas, and it is empty when validation
		// passes.
		validationError = hasUnknownFields ? "unknown fields: " + string.Join(",", unknownFields) : string.Empty;

		return hasUnknownFields == false;
	}

	private static bool HaveEmptyProperties(this IEnumerable<SecurityPolicy> policies)
	{
		return policies.Any(policy =>
		{
			return policy.Scopes.IsNullOrEmpty() || policy.Scopes.Any(scope => scope.Rules.IsNullOrEmpty());
		});
	}

	private static IEnumerable<string> GetProperties(Type baseType, string parentName)
	{
		var properties = baseType.GetProperties();

		foreach (var propertyInfo in properties)
		{
			var name = propertyInfo.Name;
			var type = propertyInfo.PropertyType;

			// Classes outside the System namespace are flattened; string lives in System, so it
			// stays a leaf.
			if (type.IsClass && type.Namespace != "System")
			{
				foreach (var property in GetProperties(type, name))
				{
					// Child paths already carry this property's name, so adding parentName gives
					// paths like "Outer.Location.Line".
					yield return GetPropertyFullName(parentName, property);
				}
			}
			else if (typeof(IEnumerable).IsAssignableFrom(type) && type.Namespace != "System")
			{
				// Only the first generic type argument is walked, with this property's full name
				// as its prefix.
				var enumType = type.GetGenericArguments()[0];

				var fullName = GetPropertyFullName(parentName, name);

				foreach (var property in GetProperties(enumType, fullName))
				{
					yield return property;
				}
			}
			else
			{
				yield return GetPropertyFullName(parentName, propertyInfo.Name);
			}
		}
	}

	private static string GetPropertyFullName(string parentName, string name)
	{
		if (string.IsNullOrWhiteSpace(parentName))
			return name;

		return parentName + "." + name;
	}
}
