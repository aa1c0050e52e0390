namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Типы авторизации в системах управления версиями.
    /// </summary>
    public enum SourceControlCredentialsType : byte
    {
        /// <summary>
        /// Данные для аутентификации не определены (или отсутствуют).
        /// </summary>
        None = 0b_0000_0000,

        Anonymous = 0b_0000_0001,

        Password = 0b_0000_0010,

        /// <summary>
        /// AuthenticationToken is 3, the same as Anonymous | Password. These values are single
        /// codes and cannot be combined.
        /// </summary>
        AuthenticationToken = 0b_0000_0011,

        BasicUsingHeader = 0b_0000_0100,

        /// <summary>
        /// Используется для аутентификации с помощью секретного ключа (например когда
        /// сертификат самоподписанный).
        /// </summary>
        SshKey = 0b_0000_0101
    }
}
