/*
 * Exercises the LiteDB-backed global store and its per-project repositories against a fresh
 * temporary folder in each test. Each test opens a store with LiteStore.Open, adds projects with
 * LiteStore.AddProject, then works through the repository that GetProjectRepository returns for a
 * project id. Scan results are linked through PreviousScanResultId, and the issue, chain and
 * next-id reads follow that link. A test that reopens a folder calls LiteStore.Close first so that
 * the same folder can be opened again in this process.
 */
using AI.Domain.Issue;
using AI.Domain.Scan.Enums;
using Messages.AI2;
using Messages.DataContracts;
using Messages.DataContracts.Description;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Description.DescriptionValue;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Errors;
using Messages.DataContracts.GlobalSettings;
using Messages.DataContracts.Issue;
using Messages.DataContracts.Report;
using Messages.DataContracts.ScanError;
using Messages.DataContracts.VFS.Infrastructure;
using Utilities.Common;
using ScanError = Messages.DataContracts.ScanError.Abstract.ScanError;

namespace Security.Tests.Repositories;

/// <summary>
/// Tests in one xUnit collection never run in parallel with each other, so these store tests run
/// one after another together with ScanSettingsProviderTests.
/// </summary>
[Collection(LiteStoreCollection.Name)]
public class LiteStoreTests
{
    /// <summary>
    /// Builds a two-scan chain: the second points back to the first through PreviousScanResultId
    /// and is dated an hour later, so it is the latest scan. Each scan is stored with its own named
    /// settings, which differ from the project's "default" settings.
    /// </summary>
    private static (ScanResult First, ScanResult Second) AddScanResults(Repository.Common.IProjectRepository repository, Project project)
    {
        var first = new ScanResult { ProjectId = project.Id, SettingsId = project.SettingsId, ScanDate = DateTime.UtcNow.AddHours(-1) };
        var second = new ScanResult { ProjectId = project.Id, SettingsId = project.SettingsId, ScanDate = DateTime.UtcNow, PreviousScanResultId = first.Id };
        repository.AddScanResult(first, LiteStore.Settings("first scan"));
        repository.AddScanResult(second, LiteStore.Settings("second scan"));
        return (first, second);
    }

    /// <summary>
    /// Every issue built here is a low-level configuration issue in function f; only the type and
    /// the owning scan differ, so the tests tell issues apart by Type.
    /// </summary>
    private static IssueBase Issue(Guid scanResultId, string type) =>
        new IssueConfiguration { Type = type, Level = IssueLevel.Low, Function = "f", ScanResultId = scanResultId };

    [Fact]
    public void CreatingAStore_StampsItsVersion_AndListsNoProject()
    {
        using var temp = new TempFolder();
        var folder = temp.Path.Append("store");

        var store = LiteStore.Open(folder);

        // The version file holds a four-byte integer, read here in the machine's byte order; a new
        // store is expected to start at zero.
        Assert.Equal(0, BitConverter.ToInt32(File.ReadAllBytes(folder.Append("version").ToString())));
        Assert.Equal(0, store.GetProjectsCount());
        Assert.Empty(store.GetProjects());
    }

    [Fact]
    public void Projects_AreAdded_Listed_NameChecked_AndDeleted()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));

        var alpha = LiteStore.AddProject(store, "Alpha");
        var beta = LiteStore.AddProject(store, "Beta");

        Assert.Equal(["Alpha", "Beta"], store.GetProjects().Select(p => p.Name).Order());
        // Name lookup ignores case: "alpha" finds the project stored as "Alpha".
        Assert.True(store.IsProjectExists("alpha"));
        // Excluding a project's own id lets it keep its name, so the check only reports a clash
        // with another project, as the next line shows from Beta's side.
        Assert.False(store.IsProjectExistsExcludeProjectId(alpha.Id, "Alpha"));
        Assert.True(store.IsProjectExistsExcludeProjectId(beta.Id, "Alpha"));
        // The suggested name must start with the requested one and belong to no project yet.
        var freeName = store.GetCorrectNameForNewProject("Alpha");
        Assert.StartsWith("Alpha", freeName);
        Assert.False(store.IsProjectExists(freeName));

        store.DeleteProject(alpha.Id);

        Assert.Equal("Beta", Assert.Single(store.GetProjects()).Name);
        // Deleting a project also removes its folder, named by the id in the 32-digit "N" format
        // under the store folder.
        Assert.False(temp.Path.Append("store", alpha.Id.ToString("N")).DirectoryExists());
    }

    [Fact]
    public void ScanSettingsAndScanResults_AreStored_AsAChain()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));
        var project = LiteStore.AddProject(store, "Alpha");
        var repository = store.GetProjectRepository(project.Id);

        // The project's settings are changed and written back before any scan is added; the assert
        // after the scans shows the update was stored.
        var settings = repository.GetScanSettings(project.SettingsId);
        settings.CommonSettings.UseSastRules = true;
        repository.UpdateScanSettings(settings);
        var (first, second) = AddScanResults(repository, project);

        Assert.True(repository.GetScanSettings(project.SettingsId).CommonSettings.UseSastRules);
        // The chain walks from the given scan back through PreviousScanResultId, so it yields
        // second then first; Reverse puts it in the order the scans were added.
        Assert.Equal([first.Id, second.Id], repository.GetScanResultChain(second.Id).Select(s => s.Id).Reverse());
        Assert.Equal(second.Id, repository.GetLastScanResult().Id);
        Assert.Equal(first.Id, repository.GetPreviousScanResult(second.Id).Id);
        // The ids from first onward include first itself, followed by second.
        Assert.Equal([first.Id, second.Id], repository.GetNextScanResultIds(first.Id));
        Assert.Equal(2, repository.GetScanResults().Count);

        // With deleteGroup set, deleting second removes the whole chain, which is why no scan
        // result is left.
        repository.DeleteScanResult(second.Id, deleteGroup: true);

        Assert.Empty(repository.GetScanResults());
    }

    [Fact]
    public void Issues_AreRead_ThroughTheScanChain_WithCountersAndApprovals()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));
        var project = LiteStore.AddProject(store, "Alpha");
        var repository = store.GetProjectRepository(project.Id);
        var (first, second) = AddScanResults(repository, project);

        var old = Issue(first.Id, "Debug");
        var fixedLater = Issue(first.Id, "Trace");
        repository.AddIssues([old, fixedLater]);
        // fixedLater is stored at the first scan and then marked old in the second scan, so
        // reading the second scan through the chain shows old, carried over from the first, and
        // the new Debug issue, but not fixedLater.
        fixedLater.IsOldInScanResultId = second.Id;
        repository.UpdateIssue(fixedLater);
        repository.AddIssue(Issue(second.Id, "Debug"));

        Assert.Equal(["Debug", "Debug"], repository.GetIssues(second.Id).Select(i => i.Type));
        // Reading the first scan still sees both issues that were added there.
        Assert.Equal(2, repository.GetIssues(first.Id).Count);
        Assert.Equal(2, repository.GetHashSequences().Count);
        Assert.Equal(old.Counter, repository.GetIssues(second.Id).Last().Counter);

        repository.UpdateStatusOfIssues(second.Id, [old.Id], IssueApprovalState.Approval);

        Assert.Equal(2, repository.GetApprovedIssues(second.Id).Count);
        Assert.Equal(IssueApprovalState.Approval, repository.GetIssueByHash(old.Id).ApprovalState);
        Assert.Null(repository.GetIssueById(Guid.NewGuid()));
        // The project-wide query counts all three stored configuration issues, fixedLater
        // included, whatever scan they belong to.
        Assert.Equal(3, repository.GetProjectIssues(project.Id, IssueType.Configuration).Count);
    }

    [Fact]
    public void ScanErrorsAndVfs_AreKept_PerScanResult()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));
        var project = LiteStore.AddProject(store, "Alpha");
        var repository = store.GetProjectRepository(project.Id);
        var (first, _) = AddScanResults(repository, project);

        // The error is created through the generic factory with its concrete type, so reading it
        // back yields ScanError<FileNotFoundError>, as IsType checks below.
        var error = ScanError.Create(typeof(FileNotFoundError), new FileNotFoundError("x", "src/a.cs", 1, 1, 2, 5, "missing"),
            first.Id, "not found", Stage.Scan, WorkType.Scan, "src/a.cs", false, ErrorLevel.Warn);
        repository.AddScanErrors([error]);
        // A VFS for the first scan with a root node and one file node; the paths are sorted before
        // comparing because the stored order is not asserted.
        var vfs = new Vfs(first.Id, "/src", [new Node("/src", ".", ScanAppType.Java), new Node("/src/a.java", "a.java", ScanAppType.Java)]);
        repository.AddVFS(vfs);

        var stored = Assert.IsType<ScanError<FileNotFoundError>>(Assert.Single(repository.GetScanErrors(first.Id)));
        Assert.Equal(error.Hash, stored.Hash);
        Assert.True(repository.VfsExists(first.Id));
        Assert.Equal(["/src", "/src/a.java"], repository.GetVFS(first.Id).Nodes.Select(n => n.PhysicalPath).Order());

        // Updating with an empty list clears the scan's errors.
        repository.UpdateScanErrors(first.Id, []);
        repository.DeleteVFS(first.Id);

        Assert.Empty(repository.GetScanErrors(first.Id));
        Assert.False(repository.VfsExists(first.Id));
    }

    [Fact]
    public void DiscardedHashesAndPolicies_AreKept_PerProject()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));
        var repository = store.GetProjectRepository(LiteStore.AddProject(store, "Alpha").Id);

        // The expected result of b and c shows that the empty hash is not kept and that deleting
        // "a" leaves no copy of it despite the duplicate.
        repository.AddDiscardedIssueHashes(["a", "b", "a", ""]);
        repository.AddDiscardedIssueHash("c");
        repository.DeleteDiscardedIssueHashes(["a"]);
        // Policy rules are stored as an opaque string and read back unchanged.
        repository.SavePoliciesRules("{\"rules\":[]}");

        Assert.Equal(["b", "c"], repository.GetDiscardedIssueHashes().Order());
        Assert.Equal("{\"rules\":[]}", repository.GetPoliciesRules());
    }

    [Fact]
    public void GlobalSettingsRulesAndReportTemplates_AreKept_ByTheStore()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));
        var settings = new GlobalSettings { Id = Guid.NewGuid() };
        var first = new ReportTemplate { Name = "first", Type = ReportType.UserDefined };
        var second = new ReportTemplate { Name = "second", Type = ReportType.UserDefined };

        store.SaveGlobalSettings(settings);
        // Saving the same settings record twice is accepted; a record with a different id is
        // refused, as a later test shows.
        store.SaveGlobalSettings(settings);
        store.SaveYaraRules("rule a { condition: true }");
        store.SaveSastRules("java rules", ScanAppType.Java);
        store.AddPmRule(new PmRule { Id = "pm-1" });
        store.AddPmRule(new PmRule { Id = "pm-2" });
        store.DeletePmRule("pm-1");
        // Only first and second are listed at the end, so saving a list of templates replaces this
        // upserted one.
        store.UpsertReportTemplate(new ReportTemplate { Name = "replaced" });
        store.SaveReportTemplates([first, second]);
        store.UpsertReportParameters(new UserReportParameters { SaveAsPath = "/tmp/reports" });

        Assert.Equal(settings.Id, store.GetGlobalSettings().Id);
        Assert.Equal("rule a { condition: true }", store.GetYaraRules());
        Assert.Equal("java rules", store.GetSastRules(ScanAppType.Java));
        // Without an argument the SAST rules come back keyed by app type; only Java was saved.
        Assert.Equal(ScanAppType.Java, Assert.Single(store.GetSastRules()).Key);
        Assert.Equal("pm-2", Assert.Single(store.GetPmRules()).Id);
        Assert.Equal(["first", "second"], store.GetReportTemplates().Select(t => t.Name).Order());
        // Delete reports whether a template was removed, so a second delete of the same id gives
        // false.
        Assert.True(store.DeleteReportTemplate(first.Id));
        Assert.False(store.DeleteReportTemplate(first.Id));
        Assert.Equal("/tmp/reports", store.GetReportParameters().SaveAsPath);
    }

    [Fact]
    public void DescriptionsAndMetadata_AreKept_AndAnnounced()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));
        var events = new List<string>();
        // The handlers record the order of events; upsert events carry the key in Parameter.Key
        // and delete events carry it in Parameter.Value.
        store.IssueMetadataUpserted += (_, e) => events.Add("metadata " + e.Parameter.Key);
        store.IssueMetadataDeleted += (_, e) => events.Add("metadata deleted " + e.Parameter.Value);
        store.IssueDescriptionUpserted += (_, e) => events.Add("description " + e.Parameter.Key);
        store.IssueDescriptionDeleted += (_, e) => events.Add("description deleted " + e.Parameter.Value);
        var metadata = new IssueMetadata("Vulnerability-Xss", IssueType.Vulnerability, IssueLevel.Medium, "79", "A7", "6.5.7", "SI-10");
        // Descriptions hold one entry per integer key; the same key reads it back through the
        // indexer.
        var description = new IssueDescription("Vulnerability-Xss", IssueType.Vulnerability,
            new Dictionary<int, DescriptionValue> { [1033] = new DescriptionValue("XSS", "text", "<p>text</p>") });

        store.AddIssueMetadatas([metadata]);
        store.AddIssueDescription(description);

        Assert.Equal("79", Assert.IsType<IssueMetadata>(Assert.Single(store.GetIssueMetadatas())).CweId);
        Assert.Equal("XSS", Assert.IsType<IssueDescription>(Assert.Single(store.GetIssueDescriptions()))[1033].Header);

        store.DeleteIssueMetadata(metadata);
        // Metadata is deleted by passing the object, descriptions by their type key.
        store.DeleteIssueDescription(new IssueTypeKey("Vulnerability-Xss", IssueType.Vulnerability));

        Assert.Empty(store.GetIssueMetadatas());
        Assert.Empty(store.GetIssueDescriptions());
        // One event fires per add and per delete, in the order of the calls.
        Assert.Equal(["metadata Vulnerability-Xss", "description Vulnerability-Xss",
            "metadata deleted Vulnerability-Xss", "description deleted Vulnerability-Xss"], events);
    }

    [Fact]
    public void ReopenedStore_ReadsEverythingBack_WithItsPassword()
    {
        using var temp = new TempFolder();
        var folder = temp.Path.Append("store");
        var store = LiteStore.Open(folder);
        var project = LiteStore.AddProject(store, "Alpha");
        var repository = store.GetProjectRepository(project.Id);
        var (first, second) = AddScanResults(repository, project);
        repository.AddIssue(Issue(first.Id, "Debug"));
        store.SaveGlobalSettings(new GlobalSettings { Id = project.Id });
        store.UpsertReportTemplate(new ReportTemplate { Name = "kept" });
        // Close releases the project files so the same folder can be opened again within this
        // process.
        LiteStore.Close(store, temp);

        var reopened = LiteStore.Open(folder);
        var reopenedProject = reopened.GetProjectRepository(project.Id);

        Assert.Equal("Alpha", Assert.Single(reopened.GetProjects()).Name);
        // The name "default" comes from the settings AddProject stores with the project, not from
        // the named settings each scan was stored with.
        Assert.Equal("default", reopenedProject.GetScanSettings(project.SettingsId).Name);
        Assert.Equal(second.Id, reopenedProject.GetLastScanResult().Id);
        // The issue added at the first scan is read through the second scan's chain.
        Assert.Equal("Debug", Assert.Single(reopenedProject.GetIssues(second.Id)).Type);
        Assert.Equal(project.Id, reopened.GetGlobalSettings().Id);
        Assert.Equal("kept", Assert.Single(reopened.GetReportTemplates()).Name);
    }

    [Fact]
    public void WrongPassword_IsRefused_WhenTheStoreIsReopened()
    {
        using var temp = new TempFolder();
        var folder = temp.Path.Append("store");
        var store = LiteStore.Open(folder);
        LiteStore.AddProject(store, "Alpha");
        store.SaveGlobalSettings(new GlobalSettings { Id = Guid.NewGuid() });
        LiteStore.Close(store, temp);

        // Opening with another password fails with a LiteException or a subtype of it, hence
        // ThrowsAny.
        Assert.ThrowsAny<global::LiteDB.LiteException>(() => LiteStore.Open(folder, "wrong"));
    }

    [Fact]
    public void UnknownOrRepeatedProjects_AndASecondSettingsRecord_AreRefused()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));
        var project = LiteStore.AddProject(store, "Alpha");
        store.SaveGlobalSettings(new GlobalSettings { Id = Guid.NewGuid() });

        // Adding the same project object again and deleting an unknown id must both throw; the
        // exact exception type is not pinned.
        Assert.ThrowsAny<Exception>(() => store.AddProject(project, LiteStore.Settings()));
        Assert.ThrowsAny<Exception>(() => store.DeleteProject(Guid.NewGuid()));
        // Only one global settings record is allowed: a second one with a new id is refused with
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => store.SaveGlobalSettings(new GlobalSettings { Id = Guid.NewGuid() }));
        // An unknown project id gives null rather than an exception.
        Assert.Null(store.GetProjectRepository(Guid.NewGuid()));
    }

    [Fact]
    public void ClosedProjectRepository_RefusesReads_AndIgnoresWrites()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));
        var repository = store.GetProjectRepository(LiteStore.AddProject(store, "Alpha").Id);

        repository.Dispose();
        // An empty hash is accepted without error even after disposal, whereas the non-empty hash
        // below throws; reads throw ObjectDisposedException and GetProject gives null.
        repository.AddDiscardedIssueHash("");

        Assert.Throws<ObjectDisposedException>(() => repository.GetScanResults());
        Assert.Throws<ObjectDisposedException>(() => repository.AddDiscardedIssueHash("a"));
        Assert.Null(repository.GetProject());
    }
}
