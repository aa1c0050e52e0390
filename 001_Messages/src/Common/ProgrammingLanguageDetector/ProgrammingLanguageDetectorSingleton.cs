/*
 * Builds one shared detector, wired to the default file counter, on the first read of Instance;
 * Lazy's default mode runs that factory only once even when threads race.
 */
using System;

namespace Messages.Common.ProgrammingLanguageDetector
{
    public static class ProgrammingLanguageDetectorSingleton
    {
        private static readonly Lazy<IProgrammingLanguageDetector> _programmingLanguageDetectorInstance =
            new Lazy<IProgrammingLanguageDetector>(() => new ProgrammingLanguageDetector(new ProgramLanguagesFilesCounter()));

        public static IProgrammingLanguageDetector Instance => _programmingLanguageDetectorInstance.Value;
    }
}
