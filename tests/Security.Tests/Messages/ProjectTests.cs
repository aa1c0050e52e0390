/*
 * Exercises the message-layer helpers behind project creation and scanning: directory listing,
 * project name generation and validation, default scan settings, the YAML diff of issues, report
 * template packing, security policy validation, settings equality and virtual file system lookup.
 * Most tests build their input in a TempFolder that is removed on dispose, call one static helper
 * and assert on its output. Each test therefore reads as a worked example of that helper's
 * contract.
 */
using AI.Domain.Issue;
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using Messages.Common;
using DirectoryHelper = Messages.Common.DirectoryContent.DirectoryHelper;
using Messages.DataContracts;
using ProjectCreationHelper = Messages.DataContracts.Common.ProjectCreationHelper;
using Messages.DataContracts.Issue;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.SecurityPolicies;
using Messages.DataContracts.Validation;
using Messages.DataContracts.VFS.Enums;
using Messages.DataContracts.VFS.Infrastructure;
using Messages.Extensions;
using ScanAppType = Messages.DataContracts.Enums.ScanAppType;
using FlatScanSettings = Messages.DataContracts.OldScanSettings.ScanSettings;

namespace Security.Tests.Messages;

public class ProjectTests
{
    [Fact]
    public void DirectoryContent_ListsTheTreeUpToTheDepthLimit_AndTellsTheSourceType()
    {
        using var folder = new TempFolder();
        folder.File("root.txt");
        folder.File("src/app/main.c");
        var single = folder.File("one/only.txt");

        // With depthLimit 1 the listing still names src/app under src, but as a stub whose
        // HasContent is false rather than as an expanded folder.
        var content = DirectoryHelper.GetDirectoryContent(folder.Path, depthLimit: 1);
        var src = Assert.Single(content.Directories, d => d.Name == "src");

        // Only files that sit directly in the root appear here, because main.c and only.txt are in
        // subfolders.
        Assert.Equal(new[] { "root.txt" }, content.Files);
        Assert.True(Assert.Single(src.Directories).HasContent == false);
        Assert.Equal(SourceType.Folder, DirectoryHelper.GetSourceType(content));
        // A path to a single file, rather than to a folder, is reported as SourceType.File.
        Assert.Equal(SourceType.File, DirectoryHelper.GetSourceType(DirectoryHelper.GetDirectoryContent(single)));
        // GetPaths yields the stub folder src/app too, even though its contents were never read.
        Assert.Contains(folder.Path.Append("src").Append("app"), DirectoryHelper.GetPaths(content, folder.Path));
    }

    [Fact]
    public void ProjectNames_AreNumberedUntilFree_AndValidated()
    {
        var taken = new HashSet<string> { "shop", "shop-1" };

        // "shop" and "shop-1" are taken, so the numbering moves on to "shop-2"; a free name such
        // as "new" is returned unchanged.
        Assert.Equal("shop-2", ProjectCreationHelper.GenerateNameForNewProject("shop", taken.Contains));
        Assert.Equal("new", ProjectCreationHelper.GenerateNameForNewProject("new", taken.Contains));
        Assert.Equal(ProjectNameValidationResult.Valid, ProjectValidator.ValidateName("shop"));
        Assert.Equal(ProjectNameValidationResult.SpacesAtBeginningAndEnding, ProjectValidator.ValidateName(" shop"));
        // A name of 256 characters is over the length limit.
        Assert.Equal(ProjectNameValidationResult.InvalidLength, ProjectValidator.ValidateName(new string('a', 256)));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("   ")]
    public void EmptyProjectName_IsRefused(string name)
    {
        // Names that are only whitespace count as empty, not as names with leading or trailing
        // spaces.
        Assert.Equal(ProjectNameValidationResult.IsEmpty, ProjectValidator.ValidateName(name));
    }

    [Fact]
    public void ScanSettingsDefaults_FillEveryCore_AndSkipFoldersAreOptimised()
    {
        using var folder = new TempFolder();
        folder.File("Main.java");

        // The folder holds one Java file, so language detection finds only Java.
        var settings = ProjectCreationHelper.GetDefaultScanSettings("demo", folder.Path, isScanByPlugin: false);

        Assert.Equal(ProgrammingLanguages.Java, settings.CommonSettings.ProgrammingLanguages);
        // HasFlag checks that all three app types are switched on, not just one of them.
        Assert.True(settings.CommonSettings.ScanAppType.HasFlag(ScanAppType.Java | ScanAppType.PmTaint | ScanAppType.Configuration));
        Assert.Equal(JavaVersions.v1_8, settings.JavaSettings.JavaVersion);
        Assert.Equal(ScanScope.Lvl1Subdomains, settings.BlackBoxSettings.ScanScope);
        Assert.Equal(BlackBoxScanLevel.DeepScan, settings.BlackBoxSettings.Level);
        Assert.True(settings.ScaSettings.BuildDependenciesGraph);
        // With a single Java file, Java accounts for 100 percent of the language distribution.
        Assert.Equal(100m, settings.CommonSettings.SourceSettings.LangPercentDistribution[ProgrammingLanguages.Java]);

        // Expected output: "/src/a" and its repeat "src/a" drop out, while the nested "src/a/b"
        // and the unrelated "lib" stay in their input order.
        var optimised = ScanSettingsHelper.OptimizeSkipFilesFolders(new[] { "/src/a", "src/a/b", "lib", "src/a" });
        Assert.Equal(new[] { "src/a/b", "lib" }, optimised);
    }

    [Fact]
    public void DiffFile_ListsTheIssuesInAStableOrder()
    {
        using var folder = new TempFolder();
        var id = Guid.NewGuid();
        // One configuration issue and one second-order XSS with an entry point, a two-step data
        // trace and a vulnerable expression, so both kinds of YAML block are written.
        IssueBase[] issues =
        [
            new IssueConfiguration { Type = "Debug", Level = IssueLevel.Low, Function = "debug", ExistingValue = "true", RecommendedValue = "false" },
            new IssueVulnerability
            {
                Type = "XSS", Level = IssueLevel.High, IsSecondOrder = true,
                EntryPoint = new TextSegment { File = "a.js", Value = "req.query", BeginLine = 1, BeginColumn = 2, EndLine = 1, EndColumn = 11 },
                DataTrace = [new TextSegment { Value = "req.query" }, new TextSegment { Value = "html(x)" }],
                VulnerableExpression = new TextSegment { File = "a.js", Value = "html(x)" },
            },
        ];

        var file = ScanCompareHelper.CreateVulnerabilitiesDiffFile(issues, folder.Path, id);
        var text = File.ReadAllText(file);

        // The file name embeds the id passed in, so diffs written to the same folder with
        // different ids get different names.
        Assert.Equal($"ai_tmp_vuln_diff_{id}.yaml", file.GetName());
        // Writing the issues in reverse order gives identical text, so the output is sorted rather
        // than following input order.
        Assert.Equal(text, File.ReadAllText(ScanCompareHelper.CreateVulnerabilitiesDiffFile(issues.Reverse().ToArray(), folder.Path, id)));
        Assert.Contains("          Recommended Value: \"false\"", text);
        Assert.Contains("          secondOrder: \"True\"", text);
        // The entry point's BeginLine 1 and BeginColumn 2 are written as "[1; 2] ".
        Assert.Contains("                - [1; 2] ", text);
        // The leading spaces in these strings are part of what is checked, so changing the
        // writer's nesting breaks these assertions.
        Assert.Contains("                - op: \"html(x)\"", text);
        Assert.Contains("                - entry: \"req.query\"", text);
        Assert.Contains("                - exit: \"html(x)\"", text);
    }

    [Fact]
    public void ReportTemplate_KeepsItsBodyPacked()
    {
        var template = new ReportTemplate { Data = "<html>{{ issues }}</html>" };

        // CompressedData is derived from Data when Data is set, and it differs from the raw text.
        Assert.NotEqual(template.Data, template.CompressedData);
        Assert.Equal("<html>{{ issues }}</html>", ReportTemplate.Unpack(template.CompressedData));
        // Pack passes null through instead of throwing.
        Assert.Null(ReportTemplate.Pack(null));
    }

    [Fact]
    public void SecurityPolicies_AcceptOnlyTheProxysPropertyPaths()
    {
        // Builds a single policy with one scope holding one rule, so only the rule's Field varies
        // between cases.
        SecurityPolicy[] Policy(string field) =>
            [new SecurityPolicy { Scopes = [new PolicyScope { Rules = [new PolicyRule { Field = field, Value = "High" }] }] }];

        // On success the error text is empty, not null.
        Assert.True(Policy("VulnerabilityLevel").IsValid(out var none));
        Assert.Equal(string.Empty, none);
        // Dotted paths into nested objects are accepted as well as top-level names.
        Assert.True(Policy("CommonData.EntryPoint.File").IsValid(out _));
        Assert.True(Policy("VulnerableExpression.BeginLine").IsValid(out _));

        Assert.False(Policy("Severity").IsValid(out var error));
        Assert.Equal("unknown fields: Severity", error);
        // A policy with no scopes, and so no rules, fails with its own message, separate from the
        // unknown-field check.
        Assert.False(new[] { new SecurityPolicy { Scopes = [] } }.IsValid(out error));
        Assert.Equal("Policy rules have empty properties", error);
    }

    [Fact]
    public void ScanSettings_WithoutSubSettings_AreEqual_AndTheScanTargetAndPatternsCount()
    {
        // Two settings objects with no sub-settings compare equal, so equality compares contents
        // rather than references.
        Assert.Equal(new ScanSettings(), new ScanSettings());
        Assert.NotEqual(new ScanSettings { CommonSettings = new() { ScanTarget = "a" } },
            new ScanSettings { CommonSettings = new() { ScanTarget = "b" } });
        // The flat settings also compare pattern lists by contents: equal lists match, while a
        // different list or an extra list breaks equality.
        Assert.Equal(new FlatScanSettings { EnabledPatterns = ["p"] }, new FlatScanSettings { EnabledPatterns = ["p"] });
        Assert.NotEqual(new FlatScanSettings { EnabledPatterns = ["p"] }, new FlatScanSettings { EnabledPatterns = ["q"] });
        Assert.NotEqual(new FlatScanSettings { DisabledPatterns = ["p"] }, new FlatScanSettings());
    }

    [Fact]
    public void Vfs_FindsItsNodesByPhysicalPath()
    {
        // The root node's path is "." and every other node's path is relative to the root "/src".
        var vfs = new Vfs(Guid.NewGuid(), "/src", [new Node("/src", ".", ScanAppType.Java), new Node("/src/a.java", "a.java", ScanAppType.Java)]);

        // The lookup uses different letter case from the stored "/src/a.java" and still finds the
        // node.
        Assert.Equal("a.java", vfs["/src/A.java"]?.NodePath);
    }
}
