/*
 * Detects the programming languages under an entry folder, either as percentage shares per
 * language or as one combined ProgrammingLanguages flags value.
 */
using System.Collections.Generic;
using System.Threading;
using AI.Common.PathUtils;
using Messages.DataContracts.PmTaint;

namespace Messages.Common.ProgrammingLanguageDetector
{
    public interface IProgrammingLanguageDetector
    {
        IReadOnlyDictionary<ProgrammingLanguages, decimal> DetectPercentOfLanguagesByEntryFolder(SystemPath path, CancellationToken cancellationToken = default);
        ProgrammingLanguages DetectLanguagesByEntryFolder(SystemPath path, CancellationToken cancellationToken = default);

        /// <summary>
        /// Turns a percentage map, such as the one from DetectPercentOfLanguagesByEntryFolder, into
        /// a single flags value.
        /// </summary>
        ProgrammingLanguages ConvertToProgrammingLanguages(IReadOnlyDictionary<ProgrammingLanguages, decimal> languages);
    }
}
