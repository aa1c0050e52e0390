/*
 * Estimates which programming languages a folder contains. An injected counter reports how many
 * language-specific files it found per language, and these counts become percentage shares.
 * ConvertToProgrammingLanguages then folds every language with a non-zero share into one combined
 * value with bitwise OR. ProgrammingLanguages.None receives whatever share the other languages
 * leave.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Messages.DataContracts.PmTaint;
using AI.Common.PathUtils;

namespace Messages.Common.ProgrammingLanguageDetector;

public class ProgrammingLanguageDetector : IProgrammingLanguageDetector
{
    private readonly IProgramLanguagesFilesCounter _programLanguagesFilesCounter;

    public ProgrammingLanguageDetector(IProgramLanguagesFilesCounter specificProgramLanguagesFilesCounter)
    {
        _programLanguagesFilesCounter = specificProgramLanguagesFilesCounter;
    }

    public ProgrammingLanguages DetectLanguagesByEntryFolder(SystemPath path, CancellationToken cancellationToken = default)
    {
        var languages = DetectPercentOfLanguagesByEntryFolder(path, cancellationToken);

        return ConvertToProgrammingLanguages(languages);
    }

    public ProgrammingLanguages ConvertToProgrammingLanguages(IReadOnlyDictionary<ProgrammingLanguages, decimal> languages)
    {
        // Keys with a zero value are dropped before the OR, so a language counted with no files
        // adds nothing.
        return languages
            .Where(x => x.Value != 0)
            .Select(x => x.Key)
            .Aggregate(
                ProgrammingLanguages.None,
                (source, programmingLanguage) => source | programmingLanguage);
    }

    public IReadOnlyDictionary<ProgrammingLanguages, decimal> DetectPercentOfLanguagesByEntryFolder(SystemPath path, CancellationToken cancellationToken = default)
    {
        var filesCountByLanguage = _programLanguagesFilesCounter.CalculateFilesCount(path, cancellationToken);

        return DetectPercentOfLanguagesByLanguageSpecificFilesCount(filesCountByLanguage);
    }


    private IReadOnlyDictionary<ProgrammingLanguages, decimal> DetectPercentOfLanguagesByLanguageSpecificFilesCount(Dictionary<ProgrammingLanguages, int> languageToSpecificFilesCount)
    {
        var l = languageToSpecificFilesCount.Select(x => (x.Key, x.Value)).ToList();

        //если строгих совпадений не обнаружено, просто конвертируем в процентные значения
        if (l.All(x => x.Value == 0))
        {
            // An empty dictionary also lands here, since All is true over no elements, and it
            // comes back empty.
            return languageToSpecificFilesCount.ToDictionary(x => x.Key, x => (decimal)x.Value);
        }

        var sum = l.Select(x => x.Value).Sum();

        decimal percentRating = (decimal)sum / 100; //f.e.: 8/100=8%

        var programmingLanguagesResult = l
            .Select(x => (x.Item1, ((decimal)x.Item2 / percentRating)))
            .ToDictionary(x => x.Item1, x => x.Item2);

        var percentRatingSum = programmingLanguagesResult
            .Where(x => x.Key != ProgrammingLanguages.None)
            .Sum(x => x.Value);

        // For counts A = 6 and B = 2 the sum is 8 and percentRating is 0.08, so A gets 75, B gets
        // 25 and None is set to 0; a None entry is added even when the counter reported none, and
        // any None count is replaced by this remainder.
        programmingLanguagesResult[ProgrammingLanguages.None] = 100M - percentRatingSum; //добираем оставшиеся проценты, f.e.: (100%-56%)=44%

        return programmingLanguagesResult;
    }
}
