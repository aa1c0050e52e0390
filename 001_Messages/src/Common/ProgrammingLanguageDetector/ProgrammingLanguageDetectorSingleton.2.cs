using System;

namespace Messages.Common.ProgrammingLanguageDetector
{
    /// <summary>
    /// Пока api для программных ключей используется вне контекста DI или старая версия, держим для обратную совместимости
    /// </summary>
    public static class ProgrammingLanguageDetectorSingleton
    {
        /// <summary>
        /// Lazy gives one shared detector built on first use; its creation is thread-safe by
        /// default.
        /// </summary>
        private static readonly Lazy<IProgrammingLanguageDetector> _programmingLanguageDetectorInstance = new Lazy<IProgrammingLanguageDetector>(
            () => new ProgrammingLanguageDetector(new ProgramLanguagesFilesCounter()));

        public static IProgrammingLanguageDetector Instance => _programmingLanguageDetectorInstance.Value;
    }
}
