/*
 * Counts files per detected language under a path, starting every supported language at zero so
 * that languages with no files still appear.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AI.Common.PathUtils;
using Messages.DataContracts.ScanSettings;

namespace Messages.Common.ProgrammingLanguageDetector;

public class ProgramLanguagesFilesCounter : IProgramLanguagesFilesCounter
{
    private readonly IFileProgramingLanguageDetector _fileProgramingLanguageDetector =
        FileProgramingLanguageDetectorSingleton.Instance;

    public Dictionary<ProgrammingLanguages, int> CalculateFilesCount(SystemPath path, CancellationToken cancellationToken = default)
    {
        var result = _fileProgramingLanguageDetector.SupportedLanguages.ToDictionary(x => x, _ => 0);

        // An invalid or missing path returns the all-zero table instead of throwing.
        if (!path.IsValid() || !path.Exists(out var isDir))
        {
            return result;
        }
        
        // A single file counts once, for its own language.
        if (!isDir)
        {
            var lang = _fileProgramingLanguageDetector.Detect(path);
            result[lang]++;
            return result;
        }
        
        foreach (var file in path.EnumerateFiles(true, cancellationToken))
        {   
            // Files with unknown extensions land in the None bucket.
            result[_fileProgramingLanguageDetector.Detect(file)]++;
        }
        
        return result;
    }
}
