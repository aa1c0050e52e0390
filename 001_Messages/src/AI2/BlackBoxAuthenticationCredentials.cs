/*
 * Holds the credential part of an authentication setup: a type, a cookie string, a jagged cookie
 * array, login and password field mappings and an optional id, and renders it as an XML fragment
 * for the enclosing item. ToString switches on Type: form credentials nest the two
 * MappedAuthenticationObject renderings, HTTP credentials insert the escaped raw values, and raw
 * cookies are split into one <item> per cookie by ParseCookie. Equality and hashing compare every
 * stored field, walking the jagged cookie array element by element.
 */
using AI.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Security;
using System.Text;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.AI2
{
    [MessagePack.MessagePackObject]
    public sealed class AuthenticationCredentials : IEquatable<AuthenticationCredentials>
    {
        
        /// <summary>
        /// Each slot receives a whole MappedAuthenticationObject rendering (field and value
        /// elements, or a regexp block), not a bare string.
        /// </summary>
        private const string FormTypeV4 = @"
                                <field_values>
                                    <username>{0}</username>
                                    <password>{1}</password>                                    
                                </field_values>";

        private const string FormTypeV3 = @"
                                <field_values>
                                    <map>
                                        {0}
                                        {1}
                                    </map>
                                </field_values>";

        private const string RawCookieTypeV4 = @"
                            <cookies>
                                <list>
                                    {0}
                                </list>
                            </cookies>";

        private const string RawCookieTypeV3 = @"
                            <cookies>
                                <list>
                                    {0}
                                </list>
                            </cookies>";

        /// <summary>
        /// HTTP credentials have no enclosing element; the two tags go directly inside the item.
        /// </summary>
        private const string HttpTypeV4 = @"
                                <username>{0}</username>
                                <password>{1}</password>";


        private const string HttpTypeV3 = @"
                                <username value=""{0}"" />
                                <password value=""{1}"" />";


        /// <summary>
        /// None makes ToString return an empty string here and makes BlackBoxAuthentication emit
        /// nothing.
        /// </summary>
        [MessagePack.Key("type")]
        [JsonProperty("type")]
        public AuthType Type { get; set; } = AuthType.None;

        /// <summary>
        /// Semicolon-separated name=value pairs as read by ParseCookie; null is treated as an empty
        /// string.
        /// </summary>
        [MessagePack.Key("cookie")]
        [JsonProperty("cookie")]
        public string Cookie { get; set; }

        /// <summary>
        /// Takes part in Equals and GetHashCode but not in the XML output.
        /// </summary>
        [MessagePack.Key("cookies")]
        [JsonProperty("cookies")]
        public string[][] CookiesArray { get; set; }

        /// <summary>
        /// For HTTP credentials only Value is read; for form credentials the whole mapping is
        /// rendered.
        /// </summary>
        [MessagePack.Key("login")]
        [JsonProperty("login")]
        public MappedAuthenticationObject Login { get; set; } = new MappedAuthenticationObject();

        [MessagePack.Key("password")]
        [JsonProperty("password")]
        public MappedAuthenticationObject Password { get; set; } = new MappedAuthenticationObject();
        
        /// <summary>
        /// Compared with == on Guid?, so two nulls count as equal.
        /// </summary>
        [MessagePack.Key("credentialsId")]
        [JsonProperty("credentials_id")]
        public Guid? CredentialsId { get; set; }

        /// <summary>
        /// The form case passes the mapping objects themselves, whose own ToString escapes Name,
        /// Value and Regexp, so no escaping happens at this level.
        /// </summary>
        public override string ToString()
        {
            switch (this.Type)
            {
                case AuthType.Form:
                    return string.Format(
                        FormTypeV4,
                        this.Login,
                        this.Password);

                case AuthType.Http:
                    return string.Format(
                        HttpTypeV4,
                        SecurityElement.Escape(this.Login.Value),
                        SecurityElement.Escape(this.Password.Value));

                case AuthType.RawCookie:
                    // Joining a one-element array returns that element unchanged, so the cookies
                    // list is exactly ParseCookie's output.
                    return string.Format(
                        RawCookieTypeV4,
                        string.Join(Environment.NewLine, new[] { this.ParseCookie() }));

                default:
                    return string.Empty;
            }
        }
        
        /// <summary>
        /// Example: Cookie "a=1; b" splits into "a=1" and " b" and gives
        /// &lt;item&gt;a=1;&lt;/item&gt;&lt;item&gt;b&lt;/item&gt;, a semicolon kept inside every
        /// item but the last. A null or empty Cookie gives one empty &lt;item&gt;&lt;/item&gt;, and
        /// a trailing semicolon adds an empty final item.
        /// </summary>
        private string ParseCookie()
        {
            var cookieList = (this.Cookie ?? string.Empty).Split(';');
            var sb = new StringBuilder();
            for (int i = 0; i < cookieList.Length; i++)
            {
                sb.Append("<item>");
                // Trim drops the space left after each separator, so "; b" yields "b".
                var item = cookieList[i].Trim();
                int div = item.IndexOf("=", StringComparison.InvariantCulture);
                // div > 0 needs a non-empty name; a piece with no '=' or starting with '=' is
                // escaped whole instead.
                if (div > 0 && div < item.Length)
                {
                    string key = item.Substring(0, div);
                    // Everything after the first '=' is the value, so "k=a=b" gives name k and
                    // value a=b.
                    string value = item.Substring(div + 1);

                    // Name and value are escaped separately and the '=' between them is written
                    // literally.
                    sb.Append(SecurityElement.Escape(key));
                    sb.Append("=");
                    sb.Append(SecurityElement.Escape(value));
                }
                else
                {
                    sb.Append(SecurityElement.Escape(item));
                }

                if (i + 1 < cookieList.Length)
                {
                    sb.Append(";");
                }
                sb.Append("</item>");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Folds in the scalar fields, then, when the jagged array is present, its outer length
        /// and, for each non-null row, that row's length and its strings in order, following the
        /// structure Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode()
                .Add(this.Cookie, StringComparer.Ordinal)
                .Add((byte)this.Type)
                .Add(this.Cookie, StringComparer.Ordinal)
                .Add(this.Login)
                .Add(this.Password)
                .Add(this.CredentialsId);
            if (this.CookiesArray != null)
            {
                hash.Add(this.CookiesArray.Length);
                for (int i = 0; i < this.CookiesArray.Length; i++)
                {
                    var inner = this.CookiesArray[i];
                    if (inner != null)
                    {
                        hash.Add(inner.Length);
                        for (int j = 0; j < inner.Length; j++)
                        {
                            hash.Add(inner[j], StringComparer.Ordinal);
                        }
                    }
                }
            }

            return hash;
        }

        public bool Equals(AuthenticationCredentials other)
        {
            // Scalars are compared first, and the cookie arrays must be both null or both present
            // with equal outer length before any row is inspected.
            var result = other != null &&
                this.Type == other.Type &&
                this.Cookie.OrdinalEquals(other.Cookie) &&
                this.Login.SafeEquals(other.Login) &&
                this.Password.SafeEquals(other.Password) &&
                (this.CookiesArray == null && other.CookiesArray == null ||
                    this.CookiesArray != null && other.CookiesArray != null &&
                    this.CookiesArray.Length == other.CookiesArray.Length) &&
                this.CredentialsId == other.CredentialsId;

            if (result && this.CookiesArray != null)
            {
                // Including result in the loop condition stops the walk at the first mismatching
                // row.
                for (var i = 0; i < this.CookiesArray.Length && result; i++)
                {
                    var l = this.CookiesArray[i];
                    var r = other.CookiesArray[i];

                    // Each row pair must be both null or both non-null with equal length before
                    // its strings are compared ordinally. Example: [["a"], null] equals [["a"],
                    // null] but not [["a"], []].
                    result &= l == null && r == null || l != null && r != null && l.Length == r.Length;
                    if (result && l != null)
                    {
                        for (var j = 0; j < l.Length && result; j++)
                        {
                            result &= l[j].OrdinalEquals(r[j]);
                        }
                    }
                }
            }

            return result;
        }
    }


    /// <summary>
    /// Pairs a form field with the value to submit, naming the field directly or, when IsRegexp is
    /// set, matching it by a regular expression; ToString renders one of these two shapes.
    /// </summary>
    [MessagePack.MessagePackObject]
    public sealed class MappedAuthenticationObject : IEquatable<MappedAuthenticationObject>
    {
        private const string NotRegexV4 = "<field>{0}</field><value>{1}</value>";
        private const string NotRegexV3 = "<item key=\"{0}\" value=\"{1}\" />";
        /// <summary>
        /// {0} is the element name taken from Name, so Name must be a valid XML element name in
        /// this form; {1} is the value and {2} the field regexp.
        /// </summary>
        private const string RegexV4 = @"
                                        <{0}>
                                            <field_regexp>{2}</field_regexp>
                                            <value>{1}</value>                                            
                                        </{0}>";

        private const string RegexV3 = @"
                                        <{0}>
                                            <map>
                                                <field_regexp value=""{2}"" />
                                                <value value=""{1}"" />
                                            </map>
                                        </{0}>";

        [MessagePack.Key("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [MessagePack.Key("value")]
        [JsonProperty("value")]
        public string Value { get; set; }

        [MessagePack.Key("regexp")]
        [JsonProperty("regexp")]
        public string Regexp { get; set; }

        [MessagePack.Key("isRegexp")]
        [JsonProperty("is_regexp")]
        public bool IsRegexp { get; set; }

        /// <summary>
        /// Example: Name "user", Value "x&lt;y" and IsRegexp false yield
        /// &lt;field&gt;user&lt;/field&gt;&lt;value&gt;x&amp;lt;y&lt;/value&gt;; Regexp is ignored
        /// unless IsRegexp is true.
        /// </summary>
        public override string ToString() =>
            this.IsRegexp
                ? string.Format(RegexV4, SecurityElement.Escape(Name), SecurityElement.Escape(Value), SecurityElement.Escape(Regexp))
                : string.Format(NotRegexV4, SecurityElement.Escape(Name), SecurityElement.Escape(Value));

        public override int GetHashCode() =>
            new HashCode()
                .Add(Name, StringComparer.Ordinal)
                .Add(Value, StringComparer.Ordinal)
                .Add(Regexp, StringComparer.Ordinal)
                .Add(IsRegexp);

        /// <summary>
        /// All four fields must match, with strings compared ordinally.
        /// </summary>
        public bool Equals(MappedAuthenticationObject other) =>
            other != null &&
                Name.OrdinalEquals(other.Name) &&
                Value.OrdinalEquals(other.Value) &&
                Regexp.OrdinalEquals(other.Regexp) &&
                this.IsRegexp == other.IsRegexp;
    }
}
