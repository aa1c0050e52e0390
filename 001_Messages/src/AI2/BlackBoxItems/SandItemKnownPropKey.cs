/*
 * Holds the string keys under which properties of sandbox (BlackBox) items are stored. The keys
 * are grouped by prefix: default request and detection details, CSRF, session cookie, fingerprint,
 * server identification, discovered and brute-forced links, and form, comment and host entries.
 * Every key is a const, so its text is copied into each calling assembly at compile time, and an
 * edited value reaches another assembly only after that assembly is recompiled.
 */
namespace Messages.AI2.BlackBoxItems
{
    public static class SandItemKnownPropKey
    {
        public const string DEFAULT_OUTPUT_REQUEST = "Default output request";
        public const string DEFAULT_RAW_REQUEST = "Default raw request";
        public const string DEFAULT_SCRIPT_PATH = "Default script path";

        public const string DEFAULT_KEY_PLATFORM = "Default key plat";
        public const string DEFAULT_ERROR_PLATFORM = "Default err plat";
        public const string DEFAULT_KEY_LANGUAGE = "Default key lang";
        public const string DEFAULT_ERROR_LANGUAGE = "Default err lang";
        public const string DEFAULT_SQL_TYPE = "Default sql type";
        public const string DEFAULT_PLATFORM = "Default platform";
        public const string DEFAULT_DATABASE = "Default database";
        public const string DEFAULT_LANGUAGE = "Default language";
        public const string DEFAULT_REASON = "Default reason";
        public const string DEFAULT_REFLECTED = "Default reflected";
        public const string DEFAULT_RESPONSE_STATUS = "Default resp status";
        public const string DEFAULT_RESPONSE_TIME = "Default resp time";
        public const string DEFAULT_IS_EXECUTABLE = "Default is exec";
        public const string DEFAULT_MARKER = "Default marker";
        public const string DEFAULT_METHOD = "Default method";
        public const string DEFAULT_URL = "Default url";
        public const string DEFAULT_VECTOR = "Default vector";
        public const string DEFAULT_HEADER = "Default header";
        public const string DEFAULT_PARAM = "Default param";
        public const string DEFAULT_COOKIE = "Default cookie";
        public const string DEFAULT_SCANNED_URL = "Default scanned url";

        /// <summary>
        /// The CSRF and session keys start with a capital letter and use spaces, like the default
        /// keys, so keep that style when adding keys to these groups.
        /// </summary>
        public const string CSRF_DETAILS = "Csrf details";
        public const string CSRF_TAGS = "Csrf tags";

        public const string SESSION_COOKIE_DOMAIN = "Session cookie domain";
        public const string SESSION_SCRIPT_DOMAIN = "Session script domain";
        public const string SESSION_COOKIE_PATH = "Session cookie path";
        public const string SESSION_SCRIPT_PATH = "Session script path";
        public const string SESSION_PROBLEM = "Session problem";
        public const string SESSION_IS_AUTH_PAGE = "Session is auth page";
        public const string SESSION_COOKIE_NAME = "Session cookie name";

        /// <summary>
        /// The fingerprint and server keys start with a lowercase prefix, unlike the capitalized
        /// groups above, so the exact text must be copied as is.
        /// </summary>
        public const string FINGERPRINT_VERSIONS = "finger versions";
        public const string FINGERPRINT_DESCRIPTION = "finger description";
        public const string FINGERPRINT_CVSS = "finger cvss";
        public const string FINGERPRINT_ID = "finger id";
        public const string FINGERPRINT_COMPONENT = "finger component";

        public const string SERV_PROBABILITY = "serv probability";
        public const string SERV_OS = "serv os";
        /// <summary>
        /// This value has an underscore after "serv guessed", not a space, unlike its neighbours.
        /// </summary>
        public const string SERV_GUESSED_SERVER = "serv guessed_server";
        public const string SERV_BANNER = "serv banner";

        /**
         * \brief Добавляемые PmPlugin-ом ссылки для BlackBox.
         */
        public const string DISCOVERED_LINKS = "Discovered links";

        public const string BRUTED_LINK = "bruted_link";

        /// <summary>
        /// Unlike the other keys, this one is Russian text ending in a colon, so it must be
        /// reproduced character for character.
        /// </summary>
        public const string FORM_ATTRIBUTES = "Атрибуты формы:";
        public const string COMMENT = "Comment";
        public const string HOST = "Host";
    }
}
