using Utilities.Common.Extensions;

namespace Messages.Extensions.Xml;

public static class XmlStringValueExtensions
{
	public static string Escape(this string str)
	{
		// '&', '<' and '"' are replaced. Null or whitespace strings are returned as they are.
		return str.IsNullOrWhiteSpace()
			       ? str
			       : str.Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "&quot;");
	}
}
