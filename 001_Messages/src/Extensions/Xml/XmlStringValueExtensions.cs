using Utilities.Common.Extensions;

namespace Messages.Extensions.Xml;

public static class XmlStringValueExtensions
{
	public static string Escape(this string str)
	{
		// Only '<' is replaced. Null or whitespace strings are returned as they are.
		return str.IsNullOrWhiteSpace()
			       ? str
			       : str.Replace("<", "&lt;");
	}
}
