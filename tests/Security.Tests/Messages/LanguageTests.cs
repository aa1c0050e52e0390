/*
 * Checks language detection and the mappings between language enums, language groups and scan app
 * types. Folder detection gives each language its share of the files and a flags value of the
 * languages found. File detection works from the extension alone or, given a ScanAppType, within
 * that core's languages. The remaining tests cover the JSON names written for legacy groups and
 * which SAST rules each group keeps.
 */
using AI.Domain.ScanSettings.Enums;
using Messages.Common.ProgrammingLanguageDetector;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;
using Messages.Enterprise;
using Messages.Extensions;
using ScanModuleType = AI.Domain.ScanSettings.Enums.ScanModuleType;

namespace Security.Tests.Messages;

public class LanguageTests
{
    [Fact]
    public void FolderDetection_GivesPercentagesPerLanguage_AndTheirFlags()
    {
        using var folder = new TempFolder();
        folder.File("a/Main.java");
        folder.File("a/Util.java");
        folder.File("web/app.js");
        folder.File("README.md");

        // Of four files, two .java files give Java 50 and one .js file gives JavaScript 25.
        // README.md matches no language and counts as None with 25.
        var percents = ProgrammingLanguageDetectorSingleton.Instance.DetectPercentOfLanguagesByEntryFolder(folder.Path);
        var flags = ProgrammingLanguageDetectorSingleton.Instance.DetectLanguagesByEntryFolder(folder.Path);

        Assert.Equal(50m, percents[ProgrammingLanguages.Java]);
        Assert.Equal(25m, percents[ProgrammingLanguages.JavaScript]);
        Assert.Equal(25m, percents[ProgrammingLanguages.None]);
        // None is absent from the flags, which list only languages actually found.
        Assert.Equal(ProgrammingLanguages.Java | ProgrammingLanguages.JavaScript, flags);
    }

    [Fact]
    public void FileDetection_UsesTheExtension_AndTheCoreThatFoundTheFile()
    {
        var detector = FileProgramingLanguageDetectorSingleton.Instance;

        Assert.Equal(ProgrammingLanguages.JsaNet, detector.Detect("src/Program.cs".AsPath()));
        Assert.Equal(ProgrammingLanguages.None, detector.Detect("notes.txt".AsPath()));
        // When the Java core is given, even a .txt file is taken as Java, and within the
        // JavaScript core a .ts file is TypeScript.
        Assert.Equal(ProgrammingLanguage.Java, detector.Detect(ScanAppType.Java, "notes.txt".AsPath()));
        Assert.Equal(ProgrammingLanguage.TypeScript, detector.Detect(ScanAppType.JavaScript, "app.ts".AsPath()));
    }

    [Fact]
    public void MappingExtensions_TranslateLanguagesGroupsAndAppTypes()
    {
        var languages = ProgrammingLanguages.CPlusPlus | ProgrammingLanguages.C | ProgrammingLanguages.Java;

        // C and C++ fold into one CPlusPlus group, and the three languages together map to the
        // Java and PmTaint app types.
        Assert.Equal(new[] { LegacyProgrammingLanguageGroup.Java, LegacyProgrammingLanguageGroup.CPlusPlus },
            languages.ToLegacyProgrammingLanguageGroups().OrderBy(x => x));
        Assert.Equal(ScanAppType.Java | ScanAppType.PmTaint, languages.ToScanAppType());
        Assert.Equal(ProgrammingLanguageGroup.DataBaseSql, ProgrammingLanguage.TSql.ToProgrammingLanguageNormalizedGroup());
        // The VbNet group on its own maps to CSharpWinOnly.
        Assert.Equal(ScanAppType.CSharpWinOnly, new[] { LegacyProgrammingLanguageGroup.VbNet }.ToScanAppType());
        // Module types are mapped together with the project's languages: SastTaint with Java gives
        // Java, and Configurations gives Configuration.
        Assert.Equal(ScanAppType.Java | ScanAppType.Configuration,
            new[] { ScanModuleType.SastTaint, ScanModuleType.Configurations }.ToScanAppType(ProgrammingLanguages.Java));
    }

    [Fact]
    public void LanguageGroups_AreWrittenByTheFirstNameTheEnumDeclares()
    {
        // The members Cs, Vb and Cpp are written as CSharp, VBaspnet and CPlusPlus.
        var descriptor = new CreatedProjectDescriptor
        {
            ProgrammingLanguages = [LegacyProgrammingLanguageGroup.Cs, LegacyProgrammingLanguageGroup.Vb, LegacyProgrammingLanguageGroup.Cpp],
        };

        Assert.Contains("\"programmingLanguages\":[\"CSharp\",\"VBaspnet\",\"CPlusPlus\"]", Newtonsoft.Json.JsonConvert.SerializeObject(descriptor));
    }

    [Fact]
    public void SastRules_AreKeptOnlyForTheGroupsTheProjectLanguageUses()
    {
        const string rules = "{\"Java\":\"java rule\",\"JavaScript\":\"js rule\",\"Go\":\"go rule\",\"CSharp\":\"cs rule\"}";

        // For Java, both the Java and JavaScript rules are kept; for CSharp, only the JavaScript
        // rule is kept. The Go rule is kept for neither.
        var forJava = PmTaintSastRuleExtensions.GetRulesByLanguage(LegacyProgrammingLanguageGroup.Java, rules);
        var forCSharp = PmTaintSastRuleExtensions.GetRulesByLanguage(LegacyProgrammingLanguageGroup.CSharp, rules);

        Assert.Equal(new[] { "java rule", "js rule" }, forJava.Values.OrderBy(x => x));
        Assert.Equal(new[] { "js rule" }, forCSharp.Values);
        var groups = SastRuleExtensions.GetAvailableLanguageGroupsWithSastRules(ProgrammingLanguageGroup.CSharp);
        // The asked-for CSharp group comes first, followed by JavaScript and SQL in any order.
        Assert.Equal(ProgrammingLanguageGroup.CSharp, groups.First());
        Assert.Equal(new[] { ProgrammingLanguageGroup.JavaScript, ProgrammingLanguageGroup.SQL }, groups.Skip(1).OrderBy(x => x));
        Assert.True(PmTaintSastRuleExtensions.Validate("{\"Go\":\"rule\"}"));
        // Validate accepts a Go-only rule map but refuses the four-language map and text that is
        // not JSON.
        Assert.False(PmTaintSastRuleExtensions.Validate(rules));
        Assert.False(PmTaintSastRuleExtensions.Validate("not json"));
    }
}
