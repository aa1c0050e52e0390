/*
 * Writes a project database by hand in LiteDB, with MessagePack payloads compressed as LZ4 blocks,
 * and runs ProjectConverter over it with a chain of two version steps. The ActionContainer routes
 * each write the converter makes back into the matching LiteDB collection, so the asserts read
 * what was actually persisted. The checks show that the steps' changes are stored while the
 * untouched fields of issues, scan results and errors survive.
 */
using MessagePack;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging.Abstractions;
using Repository.LiteDB.Entities;
using Repository.Migration;
using Repository.Migration.Converters;
using Repository.Migration.Versions;

namespace Security.Tests.Repositories;

public class MigrationTests
{
    /// <summary>
    /// Every payload is written and read with these same LZ4 block options, because the entity Data
    /// holds compressed bytes.
    /// </summary>
    private static readonly MessagePackSerializerOptions Lz4 = MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block);

    /// <summary>
    /// A version step: renames the project (fourth item of its record) and approves every issue.
    /// </summary>
    private sealed class RenameAndApprove() : VersionBase<byte[]>(NullLogger.Instance)
    {
        public override void ConvertProject(ProjectContext<byte[]> context) => context.ProjectEntity.Data[3] = "Renamed";

        public override bool ConvertIssue(IssueContext<byte[]> context)
        {
            context.IssueEntity.ApprovalState = IssueApprovalState.Approval;
            return true;
        }
    }

    [Fact]
    public void ProjectWrittenAtAnOlderVersion_IsUpgraded_ThroughTheConverterChain()
    {
        using var temp = new TempFolder();
        // A password-protected database file in the temp folder; each collection is named after
        // its entity type.
        using var database = new global::LiteDB.LiteDatabase($"filename={temp.Path.Append("project_data")};password=pw");
        var projects = database.GetCollection<ProjectEntity>(nameof(ProjectEntity));
        var settings = database.GetCollection<SettingsEntity>(nameof(SettingsEntity));
        var scanResults = database.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));
        var issues = database.GetCollection<IssueEntity>(nameof(IssueEntity));
        var errors = database.GetCollection<ScanErrorEntity>(nameof(ScanErrorEntity));

        var settingsId = Guid.NewGuid();
        // The project record is an object array whose fourth item is the name "Old"; the settings
        // id is stored as a string in both records so that they refer to each other.
        var project = new ProjectEntity { Id = Guid.NewGuid(), Data = MessagePackSerializer.Serialize(new object[] { "id", DateTime.UtcNow, settingsId.ToString(), "Old" }, Lz4) };
        var projectSettings = new SettingsEntity { Id = settingsId, Data = MessagePackSerializer.Serialize(new object[] { settingsId.ToString() }, Lz4) };
        var scanResult = new ScanResultEntity { Id = Guid.NewGuid(), ProjectId = project.Id, Data = MessagePackSerializer.Serialize(new Dictionary<string, object> { ["SettingsId"] = settingsId.ToString() }, Lz4) };
        var issue = new IssueEntity { Id = Guid.NewGuid(), ScanResultId = scanResult.Id, Data = MessagePackSerializer.Serialize(new Dictionary<string, object> { ["Type"] = "Debug" }, Lz4) };
        var error = new ScanErrorEntity { Id = Guid.NewGuid(), ScanResultId = scanResult.Id, ErrorType = "FileNotFoundError", Data = MessagePackSerializer.Serialize(new object[] { "x" }, Lz4) };
        projects.Insert(project);
        settings.Insert(projectSettings);
        scanResults.Insert(scanResult);
        issues.Insert(issue);
        errors.Insert(error);

        // Delegates are positional: updates for projects, settings, scan results, single issues,
        // issue batches, single errors and error batches go to their collections, while the rest
        // do nothing or return empty collections.
        var actions = new ActionContainer<byte[]>(
            p => projects.Update((ProjectEntity)p), s => settings.Update((SettingsEntity)s), s => scanResults.Update((ScanResultEntity)s),
            _ => { }, i => issues.Update((IssueEntity)i), all => issues.Update(all.Cast<IssueEntity>()),
            e => errors.Update((ScanErrorEntity)e), all => errors.Update(all.Cast<ScanErrorEntity>()), _ => { },
            _ => [], _ => [], () => []);
        var scanResultContext = new ScanResultContext<byte[]>(scanResult, projectSettings, null, [issue], [error], actions);
        // The chain holds a step that changes nothing and RenameAndApprove; the rename and the
        // approval asserted below come from the latter.
        new ProjectConverter<byte[]>(new ProjectContext<byte[]>(project, projectSettings, [scanResultContext], actions), [new VersionEmpty<byte[]>(NullLogger.Instance), new RenameAndApprove()])
            .Convert();

        // Decoded with the same LZ4 options; index 3 now holds the new name.
        Assert.Equal("Renamed", MessagePackSerializer.Deserialize<object[]>(projects.FindById(project.Id).Data, Lz4)[3]);
        Assert.Equal(IssueApprovalState.Approval, issues.FindById(issue.Id).ApprovalState);
        // The issue payload keeps its Type even though the step changed ApprovalState on the
        // entity.
        Assert.Equal("Debug", MessagePackSerializer.Deserialize<Dictionary<string, object>>(issues.FindById(issue.Id).Data, Lz4)["Type"]);
        Assert.Equal(scanResult.ProjectId, scanResults.FindById(scanResult.Id).ProjectId);
        Assert.Equal("FileNotFoundError", errors.FindById(error.Id).ErrorType);
    }
}
