/*
 * Holds the user name, password, host and port for the message-queue connection as a mutable
 * MessagePack map. When unset, Port is 0 and the strings are null.
 */
using MessagePack;

namespace Messages.Infrastructure.Configuration
{
    /// <summary>
    /// Параметры подключения к сервису очереди сообщений.
    /// </summary>
    [MessagePackObject]
    public sealed class QueueCredentials
    {
        [Key("Username")]
        public string Username { get; set; }

        [Key("Password")]
        public string Password { get; set; }

        [Key("Host")]
        public string Host { get; set; }

        [Key("Port")]
        public int Port { get; set; }
    }
}
