/*
 * Counts files per programming language under a path and returns a dictionary keyed by language
 * flag. Cancellation is optional.
 */
using System.Collections.Generic;
using System.Threading;
using AI.Common.PathUtils;
using Messages.DataContracts.PmTaint;

namespace Messages.Common.ProgrammingLanguageDetector
{
    public interface IProgramLanguagesFilesCounter
    {
        Dictionary<ProgrammingLanguages, int> CalculateFilesCount(SystemPath path,
            CancellationToken cancellationToken = default);
    }
}
