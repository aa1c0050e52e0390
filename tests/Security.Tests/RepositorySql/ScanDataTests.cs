/*
 * Stores and reads back scan data through the per-project repository, using the ScanAsync helper
 * for setup. ScanAsync creates a project with Java SAST settings and one scan result at Stage.Scan
 * with progress 10, then returns that project's repository together with the scan. The tests then
 * write progress, statistics, issue links, file trees and errors through the repository and read
 * them back, some through the global store's ScanResultRepository. Each test passes its own
 * project name, because a duplicate name is refused.
 */
using AI.Domain.Scan.Enums;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;
using Messages.DataContracts.OldScanSettings;
using Messages.DataContracts.VFS;
using Messages.DataContracts.ScanError;
using Messages.DataContracts.Errors;
using ScanError = Messages.DataContracts.ScanError.Abstract.ScanError;
using Repository.Sql;

namespace Security.Tests.RepositorySql;

public sealed class ScanDataTests : IClassFixture<SqlStore>
{
    private readonly SqlGlobalRepositoryAsync _store;

    /// <summary>
    /// One global store per test instance, over the database the fixture shares across the class.
    /// </summary>
    public ScanDataTests(SqlStore store) => _store = new SqlGlobalRepositoryAsync(SqlStore.Log<SqlGlobalRepositoryAsync>(), store.Factory);

    private async Task<(SqlProjectRepositoryAsync Repository, ScanResult Scan)> ScanAsync(string name)
    {
        // The settings are passed explicitly so the first test can check that UseSastRules and
        // ScanAppType survive the round trip.
        var project = await ProjectTests.AddAsync(_store, name, new ScanSettings { Name = name, UseSastRules = true, ScanAppType = ScanAppType.Java });
        var repository = _store.GetProjectRepository(project.Id);
        // The progress starts at Stage.Scan with 10, so the later update to Done with 100 can be
        // seen.
        var scan = new ScanResult { ProjectId = project.Id, SettingsId = project.SettingsId, Statistic = new ScanResultStatistic(), Progress = new ScanProgress(Stage.Scan, "core", 10) };
        await repository.AddScanResultAsync(scan, null, default);
        return (repository, scan);
    }

    [Fact]
    public async Task Scan_settings_and_scan_results_keep_their_progress_and_statistics()
    {
        var (repository, scan) = await ScanAsync("Scans");
        var project = await repository.GetProjectAsync(default);

        // The settings are read by the project's SettingsId, which the project got from these
        // settings when it was added.
        var settings = (ScanSettings)await repository.GetScanSettingsAsync(project.SettingsId, default);
        Assert.True(settings.UseSastRules);
        Assert.Equal(ScanAppType.Java, settings.ScanAppType);

        await repository.UpdateScanProgressAsync(scan.Id, new ScanProgress(Stage.Done, null, 100), default);
        // Sets the statistics to two high-level findings and a duration of three minutes, which
        // the read-back must return exactly.
        await repository.UpdateScanResultStatisticAsync(scan.Id, new ScanResultStatistic { HighLevelVulnerabilityCount = 2, ScanDuration = TimeSpan.FromMinutes(3) }, default);
        // PreviousScanResultId links the second scan to the first. The previous-result lookup and
        // the chain follow this link, so the chain from next holds next and scan, a count of 2.
        var next = new ScanResult { ProjectId = project.Id, SettingsId = project.SettingsId, PreviousScanResultId = scan.Id, Statistic = new ScanResultStatistic() };
        await repository.AddScanResultAsync(next, null, default);

        var stored = await repository.GetScanResultAsync(scan.Id, default);
        Assert.Equal(Stage.Done, stored.Progress.Stage);
        Assert.Equal(2, stored.Statistic.HighLevelVulnerabilityCount);
        Assert.Equal(TimeSpan.FromMinutes(3), stored.Statistic.ScanDuration);
        // The last scan result is expected to be the one added most recently.
        Assert.Equal(next.Id, (await repository.GetLastScanResultAsync(default)).Id);
        Assert.Equal(scan.Id, (await repository.GetPreviousScanResultAsync(next.Id, default)).Id);
        Assert.Equal(2, (await repository.GetScanResultChainAsync(next.Id, default)).Count);
    }

    [Fact]
    public async Task Issues_get_project_counters_and_ticket_links()
    {
        var (repository, scan) = await ScanAsync("Issues");
        // Two different issue subtypes are added in one call, and each must come back as its own
        // subtype.
        var first = new IssueVulnerability { ScanResultId = scan.Id, Type = "SQL Injection", Level = AI.Domain.Issue.IssueLevel.High };
        var second = new IssueFingerprint { ScanResultId = scan.Id, Type = "Outdated", Level = AI.Domain.Issue.IssueLevel.Low };
        await repository.AddIssuesAsync(new IssueBase[] { first, second }, default);

        var link = new JiraTicketLink { TicketId = "SEC-1", ConnectionId = Guid.NewGuid() };
        Assert.True(await repository.InsertLinkedTicketAsync(first.InternalId, link, default));

        var issues = await repository.GetIssuesAsync(scan.Id, default);
        // The issues are expected to be numbered 1 and 2. The values are sorted before comparing,
        // so the order in which the counters were given does not matter.
        Assert.Equal(new long[] { 1, 2 }, issues.Select(x => x.Counter).Order());
        var stored = await repository.GetIssueAsync(first.InternalId, default);
        Assert.IsType<IssueVulnerability>(stored);
        Assert.Equal("SEC-1", Assert.Single(stored.LinkedTickets).TicketId);

        // Removing the link reports true and leaves the issue with no linked tickets.
        Assert.True(await repository.RemoveLinkedTicketAsync(first.InternalId, link, default));
        Assert.Empty((await repository.GetIssueAsync(first.InternalId, default)).LinkedTickets);
    }

    [Fact]
    public async Task A_vfs_is_bulk_copied_and_read_back()
    {
        var (repository, scan) = await ScanAsync("Vfs");
        // Fifty file nodes plus the root folder node give the 51 nodes checked after the
        // read-back.
        var nodes = Enumerable.Range(0, 50).Select(i => new Node($"/src/f{i}.java", $"/src/f{i}.java", ScanAppType.Java))
            .Append(new Node("/src", "/src", ScanAppType.None));
        await repository.AddVFSAsync(new Vfs(scan.Id, "/src", nodes), default);

        var vfs = await repository.GetVFSAsync(scan.Id, default);
        Assert.Equal(51, vfs.Nodes.Count);
        // PhysicalNodes is keyed by path, and the Java marker set when the node was built is kept.
        Assert.Equal(ScanAppType.Java, vfs.PhysicalNodes["/src/f7.java"].ScanByCores);
        // The node path and the physical path are equal here because each node was built with the
        // same string for both.
        Assert.Equal("/src/f7.java", await _store.ScanResultRepository.GetVfsPhysicalPathByNodePathAsync(scan.Id, "/src/f7.java"));

        await repository.DeleteVFSAsync(scan.Id, default);
        Assert.False(await repository.VfsExistsAsync(scan.Id, default));
    }

    [Fact]
    public async Task Deleting_a_scan_moves_its_file_tree_into_the_next_scan()
    {
        var (repository, scan) = await ScanAsync("VfsMerge");
        var next = new ScanResult { ProjectId = scan.ProjectId, SettingsId = scan.SettingsId, PreviousScanResultId = scan.Id, Statistic = new ScanResultStatistic() };
        await repository.AddScanResultAsync(next, null, default);
        // Each scan gets a tree holding the shared root plus one file: a.java for the first scan
        // and b.java for the next. That is 2 + 2 = 4 nodes in all.
        await repository.AddVFSAsync(new Vfs(scan.Id, "/src", [new Node("/src", "/src", ScanAppType.None), new Node("/src/a.java", "/src/a.java", ScanAppType.Java)]), default);
        await repository.AddVFSAsync(new Vfs(next.Id, "/src", [new Node("/src", "/src", ScanAppType.None), new Node("/src/b.java", "/src/b.java", ScanAppType.Java)]), default);

        await repository.DeleteScanResultAsync(scan.Id, false, default);

        // The 3 expected nodes come from 4 nodes less the duplicate root. The merge keeps one node
        // per path.
        Assert.Equal(3, (await repository.GetVFSAsync(next.Id, default)).Nodes.Count);
    }

    [Fact]
    public async Task Scan_errors_are_added_replaced_and_read_back_typed()
    {
        var (repository, scan) = await ScanAsync("Errors");
        // Local builder for a typed file-not-found error on the given file. Only the file varies
        // between calls.
        ScanError Error(string file) => ScanError.Create(typeof(FileNotFoundError), new FileNotFoundError("x", file, 1, 1, 2, 5, "missing"), scan.Id, "not found", Stage.Scan, WorkType.Scan, file);
        Assert.False(await _store.ScanResultRepository.HasScanErrorsAsync(scan.Id, default));

        await repository.AddScanErrorsAsync(new[] { Error("a.java"), Error("b.java") }, default);
        Assert.True(await _store.ScanResultRepository.HasScanErrorsAsync(scan.Id, default));
        // An update replaces the set: after a.java and b.java are stored, only c.java is expected
        // to remain.
        await repository.UpdateScanErrorsAsync(scan.Id, new[] { Error("c.java") }, default);

        // The error must read back as the generic ScanError<FileNotFoundError>, so its typed
        // payload, with the message "missing", is restored.
        var stored = Assert.IsType<ScanError<FileNotFoundError>>(Assert.Single(await repository.GetScanErrorsAsync(scan.Id, default)));
        Assert.Equal("c.java", stored.PrimaryFile);
        Assert.Equal("missing", stored.Error.Message);
    }
}
