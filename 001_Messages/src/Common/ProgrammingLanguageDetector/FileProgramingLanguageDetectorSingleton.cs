/*
 * Holds one lazily created detector shared by all callers; Lazy's default mode creates it only
 * once, even under concurrent first access.
 */
using System;

namespace Messages.Common.ProgrammingLanguageDetector;

public static class FileProgramingLanguageDetectorSingleton
{
    private static readonly Lazy<IFileProgramingLanguageDetector> _fileProgramingLanguageDetectorInst = new(() => new FileProgramingLanguageDetector());

    public static IFileProgramingLanguageDetector Instance => _fileProgramingLanguageDetectorInst.Value;
}
