/*
 * Maps a file path to a language by its extension, and reconciles that guess with the set of
 * languages a scanning core can report for its scan app type. Detect(path) searches the extension
 * table. The two-argument Detect converts that result and keeps it only when it belongs to the
 * core's set; otherwise it falls back to the set's first member. The extension table's keys are
 * exposed as SupportedLanguages, which ProgramLanguagesFilesCounter uses as its count buckets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Common.PathUtils;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Messages.Extensions;

namespace Messages.Common.ProgrammingLanguageDetector;

class FileProgramingLanguageDetector : IFileProgramingLanguageDetector
{
    /// <summary>
    /// Extensions are written with a leading dot, so Detect matches only an extension in that form.
    /// None is registered with no extensions so that it is still a key, which lets the counter
    /// increment result[None] for unrecognised files.
    /// </summary>
    private readonly Dictionary<ProgrammingLanguages, HashSet<string>> _knownLangsToExtensions = new Dictionary<ProgrammingLanguages, HashSet<string>>()
        .AddRatingConfig(ProgrammingLanguages.None, Array.Empty<string>())
        .AddRatingConfig(ProgrammingLanguages.Java, new []{".java", ".class", ".jsp", ".ear", ".war", ".apk", ".jar"})
        .AddRatingConfig(ProgrammingLanguages.CSharpCrossPlatform, new []{ ".csproj", ".cs", ".cshtml", ".aspx"})
        .AddRatingConfig(ProgrammingLanguages.Php, new []{".php"})
        .AddRatingConfig(ProgrammingLanguages.Html, new []{".html"})
        .AddRatingConfig(ProgrammingLanguages.JavaScript, new []{".js"})
        .AddRatingConfig(ProgrammingLanguages.TypeScript, new []{".ts"})
        .AddRatingConfig(ProgrammingLanguages.Python, new []{".py"})
        .AddRatingConfig(ProgrammingLanguages.Go, new []{".go"})
        .AddRatingConfig(ProgrammingLanguages.Kotlin, new []{".kt"})
        .AddRatingConfig(ProgrammingLanguages.C, new []{".c", ".h"})
        .AddRatingConfig(ProgrammingLanguages.CPlusPlus, new []{".cpp", ".hpp"})
        .AddRatingConfig(ProgrammingLanguages.ObjectiveC, new []{".m"})
        .AddRatingConfig(ProgrammingLanguages.Swift, new []{".swift"})
        .AddRatingConfig(ProgrammingLanguages.PlSql, new []{".pls", ".plb", ".pks", ".pkb", ".pck"})
        .AddRatingConfig(ProgrammingLanguages.TSql, new []{".sql"})
        .AddRatingConfig(ProgrammingLanguages.MySql, new []{".mwb"})
        .AddRatingConfig(ProgrammingLanguages.Ruby, new []{".rb", ".rbw"})
        .AddRatingConfig(ProgrammingLanguages.Solidity, new []{".sol"});

    /// <summary>
    /// Each scan app type lists the languages its core can report; a type missing here leaves the
    /// extension result unchanged.
    /// </summary>
    private readonly Dictionary<ScanAppType, HashSet<ProgrammingLanguage>> _scanAppTypesToLangs =
        new Dictionary<ScanAppType, HashSet<ProgrammingLanguage>>()
            .AddCoreConfig(ScanAppType.JsaNet, ProgrammingLanguage.CSharpCrossPlatform, ProgrammingLanguage.DotNet, ProgrammingLanguage.CSharpWinOnly, ProgrammingLanguage.Aspx)
            .AddCoreConfig(ScanAppType.Java, ProgrammingLanguage.Java)
            .AddCoreConfig(ScanAppType.Python, ProgrammingLanguage.Python)
            .AddCoreConfig(ScanAppType.JavaScript, ProgrammingLanguage.JavaScript, ProgrammingLanguage.TypeScript)
            .AddCoreConfig(ScanAppType.PHP, ProgrammingLanguage.Php)
            .AddCoreConfig(ScanAppType.Ruby, ProgrammingLanguage.Ruby)
            .AddCoreConfig(ScanAppType.Go, ProgrammingLanguage.Go)
            .AddCoreConfig(ScanAppType.Pygrep, ProgrammingLanguage.Solidity);
    
    public IEnumerable<ProgrammingLanguages> SupportedLanguages { get; }

    public FileProgramingLanguageDetector()
    {
        // Keys is a view over the dictionary rather than a copy, and it includes None.
        SupportedLanguages = _knownLangsToExtensions.Keys;
    }

    public ProgrammingLanguages Detect(SystemPath path)
    {
        var fileExtension = path.GetExtension();

        var langByExtension = _knownLangsToExtensions.FirstOrDefault(x => x.Value.Contains(fileExtension));

        // On a miss, FirstOrDefault returns the default pair, whose Value is null, so comparing
        // against it detects the no-match case and yields None.
        return !langByExtension.Equals(default(KeyValuePair<ProgrammingLanguages, HashSet<string>>)) 
            ? langByExtension.Key
            : ProgrammingLanguages.None;
    }

    public ProgrammingLanguage Detect(ScanAppType foundByCore, SystemPath path)
    {
        var langByExtension = Detect(path).ToProgrammingLanguages().FirstOrDefault();

        if (!_scanAppTypesToLangs.TryGetValue(foundByCore, out var langs))
        {
            return langByExtension;
        }
            
        // Example: a Java core given a file whose extension maps to another language returns the
        // Java entry instead.
        return langs.Any(core => core == langByExtension)
            ? langByExtension
            : langs.First();
    }
}
