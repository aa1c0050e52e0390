/*
 * Runs the agent's server jobs end to end against a StandInServer and checks their output, their
 * exit codes and, through the server's State service, what was stored. Some tests raise the
 * server's StageDelayMilliseconds so that a scan is still running when a later command looks at
 * it. Sources writes two files under src, so a full scan reports 2 scanned files. Tests that need
 * the ids of a started scan take them from the follow-up command the agent prints with --no-wait.
 */
using System.Text.RegularExpressions;
using EnterpriseServer;
using Microsoft.Extensions.DependencyInjection;

namespace Security.Tests.Agent;

/// <summary>
/// The server jobs of the real program against the stand-in server.
/// </summary>
[Collection(AgentCollection.Name)]
public class ServerJobTests
{
    private static SystemPath Sources(Agent agent)
    {
        agent.File("src/app.py", "print('hello')");
        agent.File("src/lib/util.py", "x = 1");
        return agent.Home.Append("src");
    }

    /// <summary>
    /// When the printed command is missing, the test fails with the full output as its message,
    /// which shows what the agent wrote instead.
    /// </summary>
    private static (string ProjectId, string ScanId) StatusIds(AgentRun run)
    {
        var match = Regex.Match(run.Output, "--project-id ([0-9a-f]{32}) --scan-result-id ([0-9a-f]{32})");
        Assert.True(match.Success, run.Output);
        return (match.Groups[1].Value, match.Groups[2].Value);
    }

    [Fact]
    public async Task Scan_CreatesTheProject_WaitsForTheResult_AndDownloadsTheReports()
    {
        using var agent = new Agent();
        await using var server = await agent.StartServerAsync();
        var reports = agent.Home.Append("reports");

        var run = await agent.RunAsync("--project-name", "demo", "--create-project", "--scan-target", Sources(agent), "--reports-folder", reports, "--report", "Json", "Sarif");

        Assert.Equal(0, run.ExitCode);
        Assert.Contains("The project is created", run.Output);
        Assert.Contains("Scanned files: 2", run.Output);
        // Each report type asked for becomes one file named after the project and the type.
        // Sorting the names makes the check independent of download order.
        Assert.Equal(new[] { "demo_Json.json", "demo_Sarif.json" }, reports.EnumerateFiles().Select(f => f.GetName()).OrderBy(n => n));
        Assert.Contains("\"FilesScanned\": 2", System.IO.File.ReadAllText(reports.Append("demo_Json.json")));
    }

    [Fact]
    public async Task Scan_WithNoWait_PrintsTheStatusCommand_AndStatusReportsTheScan()
    {
        using var agent = new Agent();
        // A 1500 ms stage delay keeps the scan busy long enough for the --no-wait status call to
        // see it before it finishes.
        await using var server = await agent.StartServerAsync("--StageDelayMilliseconds", "1500");
        var started = await agent.RunAsync("--project-name", "demo", "--create-project", "--scan-target", Sources(agent), "--no-wait");
        var (projectId, scanId) = StatusIds(started);

        var busy = await agent.RunAsync("--status", "--project-id", projectId, "--scan-result-id", scanId, "--no-wait");
        var waited = await agent.RunAsync("--status", "--project-id", projectId, "--scan-result-id", scanId);

        Assert.Equal(0, started.ExitCode);
        Assert.Contains("You have started the asynchronous scan", started.Output);
        Assert.Equal(0, busy.ExitCode);
        // The agent count can read 0 or 1 depending on how far the scan has got, so the pattern
        // accepts both.
        Assert.Matches(@"Used agents: [01]/1", busy.Output);
        Assert.Equal(0, waited.ExitCode);
        Assert.Contains("Scanned files: 2", waited.Output);
    }

    [Fact]
    public async Task SettingsFile_CreatesTheProject_AndScanOffStopsAfterTheUpload()
    {
        using var agent = new Agent();
        await using var server = await agent.StartServerAsync();
        // The settings file names the project itself, so no --project-name is passed. Its tag and
        // SAST rule flag are later read back from the project stored on the server.
        var settings = agent.File("demo.aiproj.json", "{ \"ProjectName\": \"from-file\", \"ProgrammingLanguages\": [], \"UseSastRules\": true, \"Tags\": [{ \"Type\": \"team\", \"Value\": \"red\" }] }");

        var run = await agent.RunAsync("--project-settings-file", settings, "--scan-target", Sources(agent), "--scan-off");

        Assert.Equal(0, run.ExitCode);
        Assert.Contains("Scan is disabled, all done", run.Output);
        // The project has sources but no scans, which shows the upload ran and --scan-off stopped
        // the job before any scan started.
        var project = server.Services.GetRequiredService<StandInServer.State>().FindProject("from-file");
        Assert.True(project.AnalysisRules.SastRules.UseRules);
        Assert.Equal("red", Assert.Single(project.Tags).Value);
        Assert.NotNull(project.Sources);
        Assert.Empty(project.Scans);
    }

    [Fact]
    public async Task PolicySettingsFile_StoresThePolicies()
    {
        using var agent = new Agent();
        await using var server = await agent.StartServerAsync();
        // The first run creates project demo, which the policy run below then names.
        await agent.RunAsync("--project-name", "demo", "--create-project", "--scan-target", Sources(agent), "--no-wait");
        var policies = "[{ \"CountToActualize\": 1, \"Scopes\": [] }]";

        var run = await agent.RunAsync("--project-name", "demo", "--policy-settings-file", agent.File("policies.json", policies), "--scan-off");

        Assert.Equal(0, run.ExitCode);
        var stored = server.Services.GetRequiredService<StandInServer.State>().FindProject("demo").Policies;
        // The policy text is stored exactly as written in the file, and storing it also turns on
        // the accordance check.
        Assert.Equal((policies, true), (stored.SecurityPolicies, stored.CheckSecurityPolicyAccordance));
    }

    [Fact]
    public async Task Jobs_EndWithTheCodeOfWhatWentWrong()
    {
        using var agent = new Agent();
        // The 3000 ms delay keeps the no-wait scan still running when the next scan of the same
        // project starts, and that second scan ends with 31.
        await using var server = await agent.StartServerAsync("--StageDelayMilliseconds", "3000");
        var sources = Sources(agent);

        // Each failing case has its own exit code: an unknown project name gives 4, a missing
        // project settings file gives 8, and a missing policy file gives 30.
        Assert.Equal(4, (await agent.RunAsync("--project-name", "unknown", "--scan-target", sources)).ExitCode);
        Assert.Equal(8, (await agent.RunAsync("--project-settings-file", agent.Home.Append("missing.json"), "--scan-target", sources)).ExitCode);
        Assert.Equal(30, (await agent.RunAsync("--project-name", "demo", "--policy-settings-file", agent.Home.Append("missing.json"), "--scan-off")).ExitCode);

        await agent.RunAsync("--project-name", "demo", "--create-project", "--scan-target", sources, "--no-wait");
        Assert.Equal(31, (await agent.RunAsync("--project-name", "demo", "--scan-target", sources)).ExitCode);

        // With the StandInServer started as here, a project whose settings list Python ends with
        // 26 and output that mentions the license expiration date.
        var licensed = agent.File("licensed.aiproj.json", "{ \"ProjectName\": \"licensed\", \"ProgrammingLanguages\": [\"Python\"] }");
        var invalidLicence = await agent.RunAsync("--project-settings-file", licensed, "--scan-target", sources);
        Assert.Equal(26, invalidLicence.ExitCode);
        Assert.Contains("License expiration date", invalidLicence.Output);
    }

    [Fact]
    public async Task Preamble_RefusesAWrongTokenAndAnOutdatedVersion()
    {
        using var agent = new Agent();
        // The server allows only version 2.0.0, so it refuses this agent, whose --version the
        // start tests expect to print 1.0.0.
        await using var outdated = await agent.StartServerAsync("--AllowedVersions", "2.0.0");

        var version = await agent.RunAsync("--project-name", "demo");
        // The settings are pointed at the same outdated server with a wrong token. That run ends
        // with 29 rather than 27, so the token is refused before the version is checked.
        await agent.RunAsync("--set-settings", "-u", outdated.Urls.Single(), "-t", "wrong-token");
        var token = await agent.RunAsync("--project-name", "demo");

        Assert.Equal(27, version.ExitCode);
        Assert.Contains("The version is out of date", version.Output);
        Assert.Equal(29, token.ExitCode);
    }
}
