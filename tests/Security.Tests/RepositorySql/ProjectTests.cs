/*
 * Runs the project store against the database of the shared SqlStore fixture, which every test in
 * the class uses. Each test seeds projects through the static AddAsync helper, which the other
 * test classes also use, and then checks listing, name rules, the cascade on deletion and a store
 * built on a retry-configured factory. Because the tests share one database, the checks on lists
 * and counts are relative, not absolute.
 */
using Messages.DataContracts;
using Messages.DataContracts.OldScanSettings;
using Repository.Common.Common;
using Repository.Common.Exceptions;
using Repository.Sql;

namespace Security.Tests.RepositorySql;

public sealed class ProjectTests : IClassFixture<SqlStore>
{
    /// <summary>
    /// Repository under test, built over the fixture's factory.
    /// </summary>
    private readonly SqlGlobalRepositoryAsync _store;

    /// <summary>
    /// Kept so the retry test can build a second factory from the same connection string.
    /// </summary>
    private readonly SqlStore _sql;

    public ProjectTests(SqlStore store)
    {
        _sql = store;
        _store = new SqlGlobalRepositoryAsync(SqlStore.Log<SqlGlobalRepositoryAsync>(), store.Factory);
    }

    /// <summary>
    /// Seeds one project: when no settings are passed it makes settings named after the project,
    /// and it stores the project together with those settings in one AddProjectAsync call.
    /// </summary>
    internal static async Task<Project> AddAsync(SqlGlobalRepositoryAsync store, string name, ScanSettings? settings = null)
    {
        settings ??= new ScanSettings { Name = name };
        // The id is made here, so callers can use the returned project's Id at once without
        // reading it back.
        var project = new Project(Guid.NewGuid(), DateTime.UtcNow, settings.Id) { Name = name };
        await store.AddProjectAsync(project, settings, default);
        return project;
    }

    [Fact]
    public async Task Projects_are_added_listed_checked_and_deleted_with_their_children()
    {
        var project = await AddAsync(_store, "Alpha");
        await AddAsync(_store, "Beta");
        // Counted before the delete, because other tests in the class may add projects; the final
        // check expects exactly one fewer.
        var count = await _store.GetProjectsCountAsync(default);
        var scan = new ScanResult { ProjectId = project.Id, SettingsId = project.SettingsId, Statistic = new ScanResultStatistic() };
        // Attaches a child scan result so the test can later confirm that deleting the project
        // removes it.
        await _store.GetProjectRepository(project.Id).AddScanResultAsync(scan, null, default);

        // A subset check, not equality, since projects from sibling tests such as Gamma share the
        // database.
        Assert.Subset((await _store.GetProjectsAsync(default)).Select(x => x.Name).ToHashSet(), new HashSet<string> { "Alpha", "Beta" });
        // The name checks are expected to ignore case: "alpha" and "ALPHA" both match "Alpha".
        Assert.True(await _store.IsProjectExistsAsync("alpha", default));
        Assert.False(await _store.IsProjectNameAvailableAsync(Guid.NewGuid(), "ALPHA", default));
        // A project's own name counts as available to that same project id.
        Assert.True(await _store.IsProjectNameAvailableAsync(project.Id, "Alpha", default));
        // A taken name gets "-1" appended as the suggestion.
        Assert.Equal("Alpha-1", await _store.GetCorrectNameForNewProjectAsync("Alpha", default));
        Assert.NotEqual(default, project.CreationDate);

        await _store.DeleteProjectAsync(project.Id, default);

        Assert.False(await _store.IsProjectExistsAsync(project.Id, default));
        Assert.Null(await _store.ScanResultRepository.GetScanResultAsync(scan.Id));
        Assert.Equal(count - 1, await _store.GetProjectsCountAsync(default));
    }

    [Fact]
    public async Task A_duplicate_name_and_a_missing_project_are_refused()
    {
        await AddAsync(_store, "Gamma");
        // The duplicate check ignores case, and the refusal carries UserDuplicateError.
        var error = await Assert.ThrowsAsync<RepositoryException>(() => AddAsync(_store, "GAMMA"));
        Assert.Equal(RepositoryErrorCode.UserDuplicateError, error.ErrorCode);

        // Asking for an unknown id does not throw: reads give null and the rename reports false.
        var missing = _store.GetProjectRepository(Guid.NewGuid());
        Assert.Null(await missing.GetProjectAsync(default));
        Assert.False(await missing.UpdateProjectNameAsync("Delta", default));
    }

    [Fact]
    public async Task A_factory_with_retry_settings_adds_and_reads_a_project()
    {
        var factory = new DbContextFactory(_sql.ConnectionString, new Utilities.Common.Reliable.RetrySettings());
        var store = new SqlGlobalRepositoryAsync(SqlStore.Log<SqlGlobalRepositoryAsync>(), factory);
        var project = await AddAsync(store, "Retried");

        Assert.Equal("Retried", (await store.GetProjectRepository(project.Id).GetProjectAsync(default)).Name);
    }
}
