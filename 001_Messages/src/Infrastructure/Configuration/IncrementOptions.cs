namespace Messages.Infrastructure.Configuration
{
    using MessagePack;

    /// <summary>
    /// Определяет настройки инкрементального сканирования.
    /// </summary>
    [MessagePackObject]
    public sealed class IncrementOptions
    {
        /// <summary>
        /// Defaults to true, so a freshly constructed instance triggers a full rescan when files
        /// are added.
        /// </summary>
        public IncrementOptions() => RescanOnNewFilesAdded = true;

        /// <summary>
        /// Получает или задает значение, определяющее нужно ли запускать
        /// полное сканирование при добавлении арт-ов в проект.
        /// </summary>
        [Key("RescanOnNewFilesAdded")]
        public bool RescanOnNewFilesAdded { get; set; }
    }
}
