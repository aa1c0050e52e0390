namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Инициатор выхода из системы.
    /// </summary>
    public enum SignOutActor : byte
    {
        /// <summary>
        /// Клиент.
        /// </summary>
        Client = 0,
        /// <summary>
        /// Сервер.
        /// </summary>
        Server = 1
    }
}
