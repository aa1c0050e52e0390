using Microsoft.Extensions.Logging.Abstractions;
using Messages.DataContracts;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.ScanSettings.Settings;
using Repository.LiteDB;
using Repository.Migration;

namespace Security.Tests.Repositories;

/// <summary>
/// The LiteDB store keeps its open projects in a static registry, so the tests that open stores
/// run one after another.
/// </summary>
[CollectionDefinition(Name)]
public sealed class LiteStoreCollection
{
    public const string Name = "LiteDB store";
}

internal static class LiteStore
{
    public const string Password = "s3cret";

    public static LiteGlobalRepository Open(SystemPath folder, string password = Password) =>
        new(NullLogger.Instance, new VersionContainer<byte[]>(NullLogger.Instance, null, password, null), folder.ToString(), password);

    /// <summary>
    /// Closes the store's project files and empties the registry, as a start over an empty
    /// folder does, so that the store can be opened again in this process.
    /// </summary>
    public static void Close(LiteGlobalRepository store, TempFolder temp)
    {
        foreach (var project in store.GetProjects())
        {
            store.GetProjectRepository(project.Id).Dispose();
        }

        Open(temp.Path.Append("empty-" + Guid.NewGuid().ToString("N")));
    }

    public static ScanSettings Settings(string name = "default") =>
        new() { Name = name, CommonSettings = new CommonSettings { Scope = "src", UseSastRules = false } };

    public static Project AddProject(LiteGlobalRepository store, string name, ScanSettings settings = null)
    {
        settings ??= Settings();
        var project = new Project(settings) { Name = name };
        store.AddProject(project, settings);
        return project;
    }
}
