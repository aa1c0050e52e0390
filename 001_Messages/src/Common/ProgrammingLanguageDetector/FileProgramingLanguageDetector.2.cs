/*
 * Maps a file path to a programming language by its extension, and reconciles that guess with the
 * languages a scan core type allows. A fixed table of extension sets, one per language, drives the
 * path-only Detect. The second Detect converts that result and checks it against a per-scan-type
 * language set, falling back to that set when the two disagree. Both tables are built once per
 * instance and never changed afterwards, so SupportedLanguages can expose the table's live key
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Common.PathUtils;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;
using Messages.Extensions;

namespace Messages.Common.ProgrammingLanguageDetector
{
    internal class FileProgramingLanguageDetector : IFileProgramingLanguageDetector
    {
        /// <summary>
        /// Each language owns a set of extensions, and no extension appears under two languages, so
        /// at most one entry can match a given extension. None is a key with an empty set, which
        /// puts it in SupportedLanguages without ever matching a file.
        /// </summary>
        private readonly Dictionary<ProgrammingLanguages, HashSet<string>> _knownLangsToExtensions  = new Dictionary<ProgrammingLanguages, HashSet<string>>()
            .AddRatingConfig(ProgrammingLanguages.None, Array.Empty<string>())
            .AddRatingConfig(ProgrammingLanguages.Java, ".java", ".class", ".jsp", ".ear", ".war", ".apk", ".jar")
            .AddRatingConfig(ProgrammingLanguages.JsaNet, ".csproj", ".cs", ".cshtml", ".aspx")
            .AddRatingConfig(ProgrammingLanguages.VB, ".vb", ".vbs", ".vbproj")
            .AddRatingConfig(ProgrammingLanguages.Php, ".php")
            .AddRatingConfig(ProgrammingLanguages.Html, ".html")
            .AddRatingConfig(ProgrammingLanguages.JavaScript, ".js")
            .AddRatingConfig(ProgrammingLanguages.TypeScript, ".ts")
            .AddRatingConfig(ProgrammingLanguages.Python, ".py")
            .AddRatingConfig(ProgrammingLanguages.Go, ".go")
            .AddRatingConfig(ProgrammingLanguages.Kotlin, ".kt")
            .AddRatingConfig(ProgrammingLanguages.C, ".c", ".h")
            .AddRatingConfig(ProgrammingLanguages.CPlusPlus, ".cpp", ".hpp")
            .AddRatingConfig(ProgrammingLanguages.ObjectiveC, ".m")
            .AddRatingConfig(ProgrammingLanguages.Swift, ".swift")
            .AddRatingConfig(ProgrammingLanguages.PlSql, ".pls", ".plb", ".pks", ".pkb", ".pck")
            .AddRatingConfig(ProgrammingLanguages.TSql, ".sql")
            .AddRatingConfig(ProgrammingLanguages.MySql,".mwb")
            .AddRatingConfig(ProgrammingLanguages.Ruby, ".rb", ".rbw")
            .AddRatingConfig(ProgrammingLanguages.Solidity, ".sol");

        /// <summary>
        /// Languages each scan core type may report. A scan type absent from this table places no
        /// constraint on the extension-based result.
        /// </summary>
        private readonly Dictionary<ScanAppType, HashSet<ProgrammingLanguage>> _scanAppTypesToLangs =
            new Dictionary<ScanAppType, HashSet<ProgrammingLanguage>>()
                .AddCoreConfig(ScanAppType.CSharpWinOnly, ProgrammingLanguage.DotNet, ProgrammingLanguage.CSharp, ProgrammingLanguage.VB, ProgrammingLanguage.Aspx)
                .AddCoreConfig(ScanAppType.JsaNet, ProgrammingLanguage.JsaNet)
                .AddCoreConfig(ScanAppType.Java, ProgrammingLanguage.Java)
                .AddCoreConfig(ScanAppType.Python, ProgrammingLanguage.Python)
                .AddCoreConfig(ScanAppType.JavaScript, ProgrammingLanguage.JavaScript, ProgrammingLanguage.TypeScript)
                .AddCoreConfig(ScanAppType.PHP, ProgrammingLanguage.Php)
                .AddCoreConfig(ScanAppType.Ruby, ProgrammingLanguage.Ruby)
                .AddCoreConfig(ScanAppType.Go, ProgrammingLanguage.Go)
                .AddCoreConfig(ScanAppType.Pygrep, ProgrammingLanguage.Solidity)
            ;

        public FileProgramingLanguageDetector()
        {
            SupportedLanguages = _knownLangsToExtensions.Keys;
        }

        public IEnumerable<ProgrammingLanguages> SupportedLanguages { get; }

        public ProgrammingLanguages Detect(SystemPath path)
        {
            var fileExtension = path.GetExtension();
            // Searches every extension set; for "Main.kt" the Kotlin set contains ".kt", so Kotlin
            // is returned, while an extension found in no set ends as None.
            var lang = _knownLangsToExtensions.FirstOrDefault(x =>  x.Value.Contains(fileExtension));
            // FirstOrDefault yields the default pair, with a null Value, when nothing matched,
            // which is how a miss is told apart from a hit.
            if (!lang.Equals(default(KeyValuePair<ProgrammingLanguages, HashSet<string>>)))
            {
                return lang.Key;
            }

            return ProgrammingLanguages.None;
        }

        public ProgrammingLanguage Detect(ScanAppType foundByCore, SystemPath path)
        {
            // The flags-style result is converted and its first language is taken, or the default
            // ProgrammingLanguage when the conversion yields nothing.
            var langByExtension = Detect(path).ToProgrammingLanguages().FirstOrDefault();
            if (!_scanAppTypesToLangs.TryGetValue(foundByCore, out var langs))
            {
                return langByExtension;
            }

            // With scan type JavaScript, "app.ts" gives TypeScript, which is in that type's set
            // and is kept; "tool.py" gives Python, which is not, so a language from the JavaScript
            // set is returned instead.
            if (langs.Any(core => core == langByExtension))
            {
                return langByExtension;
            }

            return langs.First();
        }
    }
}
