/*
 * Counts files per detected language for a single file or for the files enumerated under a
 * directory, using the shared detector. The returned dictionary always holds an entry for every
 * supported language, zero where nothing matched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AI.Common.PathUtils;
using Messages.DataContracts.PmTaint;

namespace Messages.Common.ProgrammingLanguageDetector
{
    public class ProgramLanguagesFilesCounter : IProgramLanguagesFilesCounter
    {
        private readonly IFileProgramingLanguageDetector _fileProgramingLanguageDetector =
            FileProgramingLanguageDetectorSingleton.Instance;

        public Dictionary<ProgrammingLanguages, int>
            CalculateFilesCount(
                SystemPath path,
                CancellationToken cancellationToken = default
            )
        {
            // Every supported language, None included, starts at zero, and Detect returns only
            // table keys or None, so the increments below never hit a missing key.
            var result = _fileProgramingLanguageDetector.SupportedLanguages.ToDictionary(x => x, _ => 0);
            // An invalid or nonexistent path yields all zeros rather than an error.
            if (!path.IsValid() || !path.Exists(out bool isDirectory))
            {
                return result;
            }

            if (!isDirectory)
            {
                // A single file adds exactly one, to its language or to None for an unknown
                // extension.
                var programmingLanguages = _fileProgramingLanguageDetector.Detect(path);
                result[programmingLanguages]++;
                return result;
            }

            foreach (var pFiles in path.EnumerateFiles(true, cancellationToken))
            {
                result[_fileProgramingLanguageDetector.Detect(pFiles)]++;
            }

            return result;
        }
    }
}
