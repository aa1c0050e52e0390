/*
 * Describes one authentication setup as a data object that serializes to JSON and MessagePack
 * under explicit keys, and renders it as an XML <item> fragment. ToString picks a template by
 * Credentials.Type, XML-escapes this item's own strings, and splices in the credentials' own
 * ToString output, which does its own escaping. Equality and hashing cover every property with
 * ordinal string comparison and hand the credentials part to AuthenticationCredentials.
 */
using System;
using System.Security;
using AI.Common;
using Newtonsoft.Json;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.AI2
{
    #region Authentication Item

    [MessagePack.MessagePackObject]
    public sealed class AuthenticationItem : IEquatable<AuthenticationItem>
    {
        /// <summary>
        /// Templates are filled by position through string.Format and the tags are literal, so
        /// values are escaped before insertion; the {2} slot receives the formatted credentials,
        /// which for HTTP are the username and password elements.
        /// </summary>
        private const string HttpTypeV4 = @"
                        <item>
                             <type>http</type>
                             <domain>{0}</domain>
                             <test_url>{1}</test_url>							
							 {2}
                        </item>";

        private const string HttpTypeV3 = @"
                        <item>
                            <map>
                                <type value=""http"" />
                                <domain value=""{0}"" />
                                <test_url value=""{1}"" />								
								{2}
                            </map>
                        </item>";

        /// <summary>
        /// {3} receives the credentials' field_values block built from the login and password
        /// mappings.
        /// </summary>
        private const string FormTypeV4 = @"
                        <item>                            
                            <type>form</type>
                            <form_url>{0}</form_url>
                            <form_xpath>{1}</form_xpath>
                            <regexp_of_success>{2}</regexp_of_success>
                            {3}                            
                        </item>";

        private const string FormTypeV3 = @"
                        <item>
                            <map>
                                <type value=""form"" />
                                <form_url value=""{0}"" />
                                <form_xpath value=""{1}"" />
                                <regexp_of_success value=""{2}"" />
                                {3}
                            </map>
                        </item>";

        /// <summary>
        /// Here the credentials come first, as {0}, and produce the cookies list.
        /// </summary>
        private const string RawCookieTypeV4 = @"
                     <item>
                         <type>rawcookie</type>
                         {0}
                         <success_url>{1}</success_url>
                         <regexp_of_success>{2}</regexp_of_success>                         
                     </item>";

        private const string RawCookieTypeV3 = @"
                     <item>
                         <map>
                             <type value=""rawcookie"" />
                             {0}
                             <success_url value=""{1}"" />
                             <regexp_of_success value=""{2}"" />
                         </map>
                     </item>";

        #region Properties

        /// <summary>
        /// Starts as an empty instance whose Type is None; ToString, Equals and
        /// BlackBoxAuthentication read Credentials.Type without a null check, so it must not be
        /// null.
        /// </summary>
        [MessagePack.Key("credentials")]
        [JsonProperty("credentials")]
        public AuthenticationCredentials Credentials { get; set; } = new AuthenticationCredentials();

        [MessagePack.Key("domain")]
        [JsonProperty("domain")]
        public string Domain { get; set; }

        [MessagePack.Key("testUrl")]
        [JsonProperty("test_url")]
        public string TestUrl { get; set; }

        [MessagePack.Key("formUrl")]
        [JsonProperty("form_url")]
        public string FormUrl { get; set; }
        
        /// <summary>
        /// Defaults to the XPath .//form, which matches form elements at any depth below the
        /// context node, unless input or a caller supplies another value.
        /// </summary>
        [MessagePack.Key("formXPath")]
        [JsonProperty("form_xpath")]
        public string FormXpath { get; set; } = ".//form";

        [MessagePack.Key("regexpOfSuccess")]
        [JsonProperty("regexp_of_success")]
        public string RegexpOfSuccess { get; set; }

        #endregion


        /// <summary>
        /// Example: Type Http, Domain "a&amp;b" and TestUrl "/t" yield an item with
        /// &lt;domain&gt;a&amp;amp;b&lt;/domain&gt; and &lt;test_url&gt;/t&lt;/test_url&gt;
        /// followed by the username and password elements. Any type other than the three handled,
        /// including None, yields an empty string.
        /// </summary>
        public override string ToString()
        {
            switch (this.Credentials.Type)
            {
                case AuthType.Http:
                    return string.Format(HttpTypeV4, SecurityElement.Escape(Domain), SecurityElement.Escape(TestUrl), this.Credentials);

                case AuthType.Form:
                    return string.Format(FormTypeV4, SecurityElement.Escape(FormUrl), SecurityElement.Escape(FormXpath), SecurityElement.Escape(RegexpOfSuccess), this.Credentials);

                case AuthType.RawCookie:
                    // The success_url slot is filled from TestUrl; Domain and FormUrl are not used
                    // for raw cookies.
                    return string.Format(RawCookieTypeV4, this.Credentials, SecurityElement.Escape(TestUrl), SecurityElement.Escape(RegexpOfSuccess));

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Hashes the same six fields that Equals compares, using ordinal comparers for the
        /// strings.
        /// </summary>
        public override int GetHashCode() =>
            new HashCode()
                .Add(Domain, StringComparer.Ordinal)
                .Add(this.Credentials)
                .Add(TestUrl, StringComparer.Ordinal)
                .Add(FormUrl, StringComparer.Ordinal)
                .Add(FormXpath, StringComparer.Ordinal)
                .Add(RegexpOfSuccess, StringComparer.Ordinal);

        /// <summary>
        /// Stops at the first differing field; strings compare ordinally, so a difference only in
        /// case makes items unequal.
        /// </summary>
        public bool Equals(AuthenticationItem other) =>
            other != null &&
                Domain.OrdinalEquals(other.Domain) &&
                this.Credentials.SafeEquals(other.Credentials) &&
                TestUrl.OrdinalEquals(other.TestUrl) &&
                FormUrl.OrdinalEquals(other.FormUrl) &&
                FormXpath.OrdinalEquals(other.FormXpath) &&
                RegexpOfSuccess.OrdinalEquals(other.RegexpOfSuccess);
    }

    #endregion
}
