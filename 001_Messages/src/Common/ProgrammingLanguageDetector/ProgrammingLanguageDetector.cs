/*
 * Estimates which programming languages appear under a folder. An injected counter returns file
 * counts per language; these become percentages of the total, the None entry is overwritten with
 * whatever share the other languages leave, and the flags variant ORs together every language
 * whose share is non-zero.
 */
using AI.Common.PathUtils;
using Messages.DataContracts.ScanSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Messages.Common.ProgrammingLanguageDetector
{
    public class ProgrammingLanguageDetector : IProgrammingLanguageDetector
    {
        private readonly IProgramLanguagesFilesCounter _programLanguagesFilesCounter;

        /// <summary>
        /// Create PL detector
        /// </summary>
        /// <param name="specificProgramLanguagesFilesCounter">Injected specific files counter</param>
        public ProgrammingLanguageDetector(IProgramLanguagesFilesCounter specificProgramLanguagesFilesCounter)
        {
            _programLanguagesFilesCounter = specificProgramLanguagesFilesCounter;
        }

        /// <inheritdoc />
        public ProgrammingLanguages DetectLanguagesByEntryFolder(SystemPath path, CancellationToken cancellationToken = default)
        {
            IReadOnlyDictionary<ProgrammingLanguages, decimal> detectedLanguages = DetectPercentOfLanguagesByEntryFolder(path, cancellationToken);
            return ConvertToProgrammingLanguages(detectedLanguages);
        }

        /// <inheritdoc />
        public ProgrammingLanguages ConvertToProgrammingLanguages(IReadOnlyDictionary<ProgrammingLanguages, decimal> languages)
        {
            // Zero shares are dropped and the rest ORed onto None; for example X at 60, Y at 0 and
            // Z at 40 give X | Z, and an empty dictionary gives None.
            return languages
                .Where(x => x.Value != decimal.Zero)
                .Select(x => x.Key)
                .Aggregate(ProgrammingLanguages.None, (source, programmingLanguage) => source | programmingLanguage);
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<ProgrammingLanguages, decimal> DetectPercentOfLanguagesByEntryFolder(SystemPath path, CancellationToken cancellationToken = default)
        {
            Dictionary<ProgrammingLanguages, int> languageToFilesCount = _programLanguagesFilesCounter.CalculateFilesCount(path, cancellationToken);
            return DetectPercentOfLanguagesByLanguageSpecificFilesCount(languageToFilesCount);
        }

        private IReadOnlyDictionary<ProgrammingLanguages, decimal> DetectPercentOfLanguagesByLanguageSpecificFilesCount(Dictionary<ProgrammingLanguages, int> languageToSpecificFilesCount)
        {
            List<(ProgrammingLanguages Language, int Count)> languagesWithFilesCount = languageToSpecificFilesCount
                .Select(x => (x.Key, x.Value))
                .ToList();

            // When every count is zero, or there are none, the counts are returned unchanged as
            // decimals, which also avoids dividing by a zero total below.
            if (languagesWithFilesCount.All(x => x.Count == 0))
            {
                return languageToSpecificFilesCount.ToDictionary(x => x.Key, x => (decimal)x.Value);
            }

            int entityFilesCount = languagesWithFilesCount.Select(x => x.Count).Sum();
            // One percent measured in files: 8 files give 0.08, so a language with 2 files scores
            // 2 / 0.08 = 25.
            decimal percentRating = entityFilesCount / 100m;

            var filteredList = languagesWithFilesCount
                .Select(x => (x.Language, Percent: x.Count / percentRating))
                .ToDictionary(x => x.Language, x => x.Percent);

            decimal sumOfPercent = filteredList
                .Where(x => x.Key != ProgrammingLanguages.None)
                .Select(x => x.Value)
                .Sum();

            // The remainder is written to None, adding the key if the counter did not return it,
            // so None also absorbs decimal rounding; three languages with one file each score
            // 33.333… apiece and leave a tiny non-zero None.
            filteredList[ProgrammingLanguages.None] = 100.00m - sumOfPercent;

            return filteredList;
        }
    }
}
