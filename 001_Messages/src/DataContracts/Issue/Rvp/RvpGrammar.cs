using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Enumeration of supported payload grammars
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RvpGrammar
    {
        /// <summary>
        /// Payload value does not form any known grammar
        /// </summary>
        Undefined,

        #region SQL grammars

        /// <summary>
        /// Payload value forms one standard SQL statements
        /// </summary>
        SqlCommon,

        /// <summary>
        /// Payload value forms one MS SQL CE statements
        /// </summary>
        SqlCe,

        /// <summary>
        /// Payload value forms MySQL statements
        /// </summary>
        MySql,

        /// <summary>
        /// Payload value forms MS SQL statements
        /// </summary>
        MsSql,

        /// <summary>
        /// Payload value forms Npgsql statements
        /// </summary>
        NpgSql,

        /// <summary>
        /// Payload value forms Oracle SQL statements
        /// </summary>
        OracleSql,

        /// <summary>
        /// Payload value forms Sqlite statements
        /// </summary>
        Sqlite,

        /// <summary>
        /// Payload value forms SQL table name
        /// </summary>
        SqlTableName,

        #endregion

        #region Configuration file grammars

        /// <summary>
        /// Payload value looks like a string right from connection string
        /// For example "Data Source=.\SQLEXPRESS;AttachDbFilename=|DataDirectory|\Database1.mdf;Integrated Security=True;User Instance=True"
        /// </summary>
        ConnectionStringText,

        /// <summary>
        /// Payload value looks like a string right from connection string item
        /// For example ".\SQLEXPRESS"
        /// </summary>
        ConnectionStringItem,

        /// <summary>
        /// Payload contains XQuery expressions form XML docuemnts
        /// </summary>
        Xquery,

        /// <summary>
        /// Payload forms a configuration key
        /// For example 'appSettings' 'add' 'key'
        /// </summary>
        ConfigurationKey,

        /// <summary>
        /// Payload forms a configuration value
        /// For example 'systemDrawing' 'bitmapSuffix'
        /// </summary>
        ConfigurationValue,

        /// <summary>
        /// Payload forms a common file name
        /// Minus directory info
        /// </summary>
        FileName,

        /// <summary>
        /// Log message 
        /// </summary>
        LogEntry,

        /// <summary>
        /// Arguments of a console process
        /// </summary>
        CommandLineArguments,

        #endregion

        #region LDAP stuff

        /// <summary>
        /// StringEnumConverter writes each member by name in JSON, so renaming any member breaks
        /// existing payloads. Numbers are implicit and shift when a member is inserted above, which
        /// matters wherever the number is stored instead of the name.
        /// </summary>
        Ldap,

        #endregion

        #region Dotnet specific grammars

        /// <summary>
        /// Payload looks like a Linq query for querying databases
        /// </summary>
        Linq,

        #endregion

        #region HTTP grammars and expressions

        /// <summary>
        /// Payload might contains some HTTP header NAME
        /// </summary>
        HttpHeaderName,

        /// <summary>
        /// Counterpart of HttpHeaderName: the payload is a header value, not a header name.
        /// </summary>
        HttpHeaderValue,

        /// <summary>
        /// Payload value in form of Host value
        /// </summary>
        Host,

        /// <summary>
        /// Payload represent a TCP port number
        /// </summary>
        Port,

        /// <summary>
        /// Payload represent IP address
        /// </summary>
        IpAddress,

        /// <summary>
        /// Payload looks like Parial of Received WebSocket
        /// </summary>
        WebSocketUri,

        /// <summary>
        /// Payload forms known HTTP URI
        /// </summary>
        HttpUri,

        /// <summary>
        /// Payload forms known HTML text/html
        /// </summary>
        HtmlText,

        /// <summary>
        /// Payload forms JavaScript source code.
        /// </summary>
        JavaScriptCode,

        /// <summary>
        /// Base64 text that holds XML. The unencoded form is SerializedXmlData.
        /// </summary>
        SerializedBase64XmlData,

        SerializedXmlData,

        /// <summary>
        /// Payload forms serialized JSON data.
        /// </summary>
        SerializedJsonData,

        /// <summary>
        /// Payload forms an XPath expression.
        /// </summary>
        XPath,

        XmlDocument,

        /// <summary>
        /// Payload is an integer with no further grammar.
        /// </summary>
        ArbitraryIntData,

        /// <summary>
        /// Payload is a string with no further grammar. #endregion follows this member, so anything
        /// added after it lands in the HTTP region.
        /// </summary>
        ArbitraryStringData
        #endregion
    }
}
