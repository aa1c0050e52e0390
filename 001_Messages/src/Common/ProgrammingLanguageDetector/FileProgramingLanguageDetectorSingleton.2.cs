/*
 * Holds one lazily created detector shared by every caller; Lazy's default thread-safe mode builds
 * it on first access to Instance and returns that same object afterwards.
 */
using System;

namespace Messages.Common.ProgrammingLanguageDetector
{
    public static class FileProgramingLanguageDetectorSingleton
    {
        private static readonly Lazy<IFileProgramingLanguageDetector> _fileProgramingLanguageDetectorInst =
            new Lazy<IFileProgramingLanguageDetector>(() => new FileProgramingLanguageDetector());

        public static IFileProgramingLanguageDetector Instance =>
            _fileProgramingLanguageDetectorInst.Value;
    }
}
