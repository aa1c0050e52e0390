/*
 * Exercises the SQL repositories against one SqlStore fixture, which xUnit builds once for the
 * class and hands to each test through the constructor. Global settings, rules, report templates
 * and parameters, the scan queue, user pins, scan agents and issue statistics are each written and
 * read back through their own repository. The tests add their own projects with distinct names
 * through ProjectTests.AddAsync and work with new ids, because the database is shared by all tests
 * of the class.
 */
using AI.Domain.Scan.Enums;
using AI.Domain.ScanScheduler;
using AI.Enterprise.Contracts;
using Messages.AI2;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;
using Messages.DataContracts.Report;
using Repository.Sql;
using Repository.Sql.ScanScheduler;

namespace Security.Tests.RepositorySql;

public sealed class GlobalDataTests : IClassFixture<SqlStore>
{
    /// <summary>
    /// The fixture supplies the connection factory that every repository in these tests is built
    /// from.
    /// </summary>
    private readonly SqlStore _store;
    private readonly SqlGlobalRepositoryAsync _global;

    public GlobalDataTests(SqlStore store)
    {
        _store = store;
        _global = new SqlGlobalRepositoryAsync(SqlStore.Log<SqlGlobalRepositoryAsync>(), store.Factory);
    }

    [Fact]
    public async Task Global_settings_rules_and_report_templates_are_kept()
    {
        var settings = new GlobalSettings { Id = Guid.NewGuid() };
        await _global.SaveGlobalSettingsAsync(settings, default);
        await _global.SaveYaraRulesAsync("rule a {}", default);
        // Saving Yara rules a second time keeps only the last text, as the read below expects.
        await _global.SaveYaraRulesAsync("rule b {}", default);
        await _global.SaveSastRulesAsync("<rules/>", ScanAppType.Java, default);
        var template = new ReportTemplate { Name = "Short", Type = ReportType.Html };
        await _global.UpsertReportTemplateAsync(template, default);

        Assert.Equal(settings.Id, (await _global.GetGlobalSettingsAsync(default)).Id);
        Assert.Equal("rule b {}", await _global.GetYaraRulesAsync(default));
        Assert.Equal("<rules/>", await _global.GetSastRulesAsync(ScanAppType.Java, default));
        // A template upserted through the global repository is readable through ReportRepository,
        // as both are built on the same factory.
        var reports = new ReportRepository(SqlStore.Log<ReportRepository>(), _store.Factory);
        Assert.Equal("Short", (await reports.GetTemplateAsync(template.Id, default)).Name);

        var userId = Guid.NewGuid();
        await reports.SaveUserParametersAsync(new UserReportParametersEntity { UserId = userId, ReportTemplateId = template.Id, SaveAsPath = "/r" }, default);
        // The second save for the same user overwrites the first, so the read sees "/s" and
        // IncludeDFD set.
        await reports.SaveUserParametersAsync(new UserReportParametersEntity { UserId = userId, ReportTemplateId = template.Id, SaveAsPath = "/s", IncludeDFD = true }, default);
        var parameters = await reports.GetUserParametersAsync(userId, default);
        Assert.Equal("/s", parameters!.SaveAsPath);
        Assert.True(parameters.IncludeDFD);
        // Delete returns true when a template was removed.
        Assert.True(await _global.DeleteReportTemplateAsync(template.Id, default));
    }

    [Fact]
    public async Task The_scan_queue_hands_out_the_oldest_pending_scan_and_pins_are_kept()
    {
        var first = await ProjectTests.AddAsync(_global, "Queued 1");
        var second = await ProjectTests.AddAsync(_global, "Queued 2");
        var queue = new ScanQueueRepository(SqlStore.Log<ScanQueueRepository>(), _store.Factory);
        var now = DateTime.UtcNow;
        var id = await queue.InsertAsync(new ScanQueueItemEntity { ProjectId = first.Id, ScanResultId = Guid.NewGuid(), StatusType = ScanStatusType.Queued, QueuingDateTime = now.AddMinutes(-2), AdditionalParameters = new() { ["branch"] = "main" } });
        await queue.InsertAsync(new ScanQueueItemEntity { ProjectId = second.Id, ScanResultId = Guid.NewGuid(), StatusType = ScanStatusType.Queued, QueuingDateTime = now.AddMinutes(-1) });
        // The archived item is the oldest of the three, yet it is neither listed nor handed out as
        // pending.
        var archived = await queue.InsertAsync(new ScanQueueItemEntity { ProjectId = second.Id, ScanResultId = Guid.NewGuid(), StatusType = ScanStatusType.Archived, QueuingDateTime = now.AddMinutes(-3) });
        Assert.DoesNotContain(await queue.GetAllAsync(), x => x.Id == archived);

        // The oldest queued item is handed out first, joined with its project name and with its
        // additional parameters restored.
        var pending = await queue.GetFirstPendingAsync();
        Assert.Equal(id, pending.Id);
        Assert.Equal("Queued 1", pending.ProjectName);
        Assert.Equal("main", pending.AdditionalParameters["branch"]);

        // Moving the item to Scanning and assigning an agent takes it out of the pending set, so
        // the next pending item belongs to the second project.
        pending.StatusType = ScanStatusType.Scanning;
        pending.AgentId = Guid.NewGuid();
        await queue.UpdateAsync(pending);
        Assert.Equal(second.Id, (await queue.GetFirstPendingAsync()).ProjectId);
        // The agent queue filters by agent id and by the given statuses.
        Assert.Single(await queue.GetAgentQueueAsync(pending.AgentId.Value, new[] { ScanStatusType.Scanning }));

        var pins = new UserProjectSettingsRepository(SqlStore.Log<UserProjectSettingsRepository>(), _store.Factory);
        var user = Guid.NewGuid();
        await pins.UpsertAsync(new UserProjectSettingsEntity { ProjectId = first.Id, UserId = user, IsPinned = true }, default);
        // A second upsert for the same user and project replaces the first, so the pin reads back
        // as false.
        await pins.UpsertAsync(new UserProjectSettingsEntity { ProjectId = first.Id, UserId = user, IsPinned = false }, default);
        Assert.False((await pins.GetUserProjectSettingsAsync(user, first.Id, default)).IsPinned);
        // An entity with UserId left unset is refused with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => pins.UpsertAsync(new UserProjectSettingsEntity { ProjectId = first.Id }, default));
    }

    [Fact]
    public async Task Scan_agents_are_registered_found_and_counted_with_what_they_scan()
    {
        var project = await ProjectTests.AddAsync(_global, "Agent scan");
        var agents = new ScanAgentRepository(SqlStore.Log<ScanAgentRepository>(), _store.Factory);
        var now = DateTime.UtcNow;
        var busy = new ScanAgent { Id = Guid.NewGuid(), AgentName = "busy", StatusType = ScanAgentStatusType.Busy, RegisteredDateTime = now, LastActiveDateTime = now, ProjectId = project.Id };
        var offline = new ScanAgent { Id = Guid.NewGuid(), AgentName = "offline", StatusType = ScanAgentStatusType.Offline, RegisteredDateTime = now, LastActiveDateTime = now.AddHours(-2) };
        Assert.Equal(busy.Id, await agents.InsertAsync(busy));
        await agents.InsertAsync(offline);

        Assert.Equal(offline.Id, (await agents.GetAsync("offline")).Id);
        Assert.Equal("Agent scan", Assert.Single(await agents.GetAllWithScanSourceAsync(), x => x.Id == busy.Id).ProjectName);
        // Two agents exist in total, and only the busy one counts as active.
        Assert.Equal((2, 1), (await agents.CountAsync(), await agents.CountActiveAsync()));
        // With a one-hour interval only the agent last active two hours ago counts as inactive.
        Assert.Equal(offline.Id, Assert.Single(await agents.GetAllByInactiveIntervalAsync(TimeSpan.FromHours(1))).Id);

        busy.StatusType = ScanAgentStatusType.Ready;
        // RegisteredDateTime is changed before the update, yet the stored value stays within a
        // second of the original, so the update leaves that column as it was.
        busy.RegisteredDateTime = now.AddDays(1);
        Assert.True(await agents.UpdateAsync(busy));
        var stored = await agents.GetAsync(busy.Id);
        Assert.Equal(ScanAgentStatusType.Ready, stored.StatusType);
        Assert.True((stored.RegisteredDateTime - now).Duration() < TimeSpan.FromSeconds(1));
        Assert.True(await agents.DeleteAsync(offline.Id));
        // Delete reports whether a row was removed, so deleting the same id again gives false.
        Assert.False(await agents.DeleteAsync(offline.Id));
        // After offline is deleted, the busy agent, now Ready, is the only active id.
        Assert.Equal(new[] { busy.Id }, await agents.GetActiveIdsAsync());
    }

    [Fact]
    public async Task Statistics_count_the_issues_of_the_last_scans()
    {
        var project = await ProjectTests.AddAsync(_global, "Statistics");
        var repository = _global.GetProjectRepository(project.Id);
        var scan = new ScanResult { ProjectId = project.Id, SettingsId = project.SettingsId, Statistic = new ScanResultStatistic(), Progress = new ScanProgress(Stage.Done) };
        await repository.AddScanResultAsync(scan, null, default);
        // Three High and two Low vulnerabilities recorded for one finished scan.
        await repository.AddIssueStatisticsAsync(new[]
        {
            new IssueStatistic(Guid.NewGuid(), scan.Id, IssueType.Vulnerability, "XSS", AI.Domain.Issue.IssueLevel.High) { Count = 3 },
            new IssueStatistic(Guid.NewGuid(), scan.Id, IssueType.Vulnerability, "Info", AI.Domain.Issue.IssueLevel.Low) { Count = 2 },
        }, default);

        var statistics = new StatisticRepository(SqlStore.Log<StatisticRepository>(), _store.Factory);
        var byLevel = await statistics.GetIssueStatisticsByLevelAsync(new[] { scan.Id }, null, null, default);
        Assert.NotEmpty(byLevel);
        var top = Assert.Single(await _global.GetScanResultsProjectsAsync(new[] { project.Id }, default));
        // The project summary counts the three High vulnerabilities and rates the project HIGH.
        Assert.Equal(3, top.HighLevelVulnerabilityCount);
        Assert.Equal(ThreatLevel.HIGH, top.ThreatLevel);
        var series = await statistics.GetVulnTimeDistribAsync(new[] { project.Id }, null, null);
        // The time series totals vulnerabilities of every level: 3 + 2 = 5.
        Assert.Equal(5, Assert.Single(series).TotalVulnerabilityCount);
    }

    [Fact]
    public async Task The_state_before_and_after_the_last_scan_counts_zero_when_its_issues_are_all_suppressed()
    {
        var project = await ProjectTests.AddAsync(_global, "Suppressed");
        var repository = _global.GetProjectRepository(project.Id);
        var scan = new ScanResult { ProjectId = project.Id, SettingsId = project.SettingsId, Statistic = new ScanResultStatistic() };
        await repository.AddScanResultAsync(scan, null, default);
        // The only issue statistic of the only scan is marked suppressed.
        await repository.AddIssueStatisticsAsync(new[] { new IssueStatistic(Guid.NewGuid(), scan.Id, IssueType.Vulnerability, "XSS", AI.Domain.Issue.IssueLevel.High) { Count = 2, IsSuppressed = true } }, default);

        var state = await new StatisticRepository(SqlStore.Log<StatisticRepository>(), _store.Factory).GetVulnStateDistribAsync(new[] { project.Id });

        // Suppressed issues are left out of the counts, so the state after the last scan counts
        // zero.
        Assert.Equal(0, state.Value.End.TotalVulnerabilityCount);
    }
}
