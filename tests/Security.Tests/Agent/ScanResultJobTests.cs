/*
 * Drives the built agent program against a StandInServer to check jobs on a scan that has already
 * run: building and downloading its reports, listing a project's scans, and the exit code for
 * unknown ids. Each test creates an Agent with its own HOME, starts a server (which also writes
 * the agent's connection settings), and then calls ScanAsync to create project demo and finish one
 * scan. The ids come from the follow-up command the agent prints after a --no-wait start, so these
 * tests depend on that printed line's format.
 */
using System.Text.RegularExpressions;

namespace Security.Tests.Agent;

/// <summary>
/// The jobs on a scan that already ran: its reports, and the list of the project's scans.
/// </summary>
[Collection(AgentCollection.Name)]
public class ScanResultJobTests
{
    /// <summary>
    /// Starts the scan without waiting and takes both 32-hex-digit ids from the printed follow-up
    /// command. It then runs --status without --no-wait, so the scan has finished before the caller
    /// uses it. A failed match fails the test with the whole output as its message.
    /// </summary>
    private static async Task<(string ProjectId, string ScanId)> ScanAsync(Agent agent)
    {
        agent.File("src/app.py", "print('hello')");
        var started = await agent.RunAsync("--project-name", "demo", "--create-project", "--scan-target", agent.Home.Append("src"), "--no-wait");
        var ids = Regex.Match(started.Output, "--project-id ([0-9a-f]{32}) --scan-result-id ([0-9a-f]{32})");
        Assert.True(ids.Success, started.Output);
        Assert.Equal(0, (await agent.RunAsync("--status", "--project-id", ids.Groups[1].Value, "--scan-result-id", ids.Groups[2].Value)).ExitCode);
        return (ids.Groups[1].Value, ids.Groups[2].Value);
    }

    [Fact]
    public async Task ReportsOfAScan_AreBuiltAndDownloaded_WithoutANewScan()
    {
        using var agent = new Agent();
        await using var server = await agent.StartServerAsync();
        var (projectId, scanId) = await ScanAsync(agent);
        var reports = agent.Home.Append("reports");

        var run = await agent.RunAsync("--project-id", projectId, "--scan-result-id", scanId, "--reports-folder", reports, "--report", "Xml");

        Assert.Equal(0, run.ExitCode);
        Assert.Equal(new[] { "demo_Xml.json" }, reports.EnumerateFiles().Select(f => f.GetName()));
        // Dashes are stripped from the report text so that the undashed id matches however the
        // report wrote it.
        Assert.Contains(scanId, System.IO.File.ReadAllText(reports.Append("demo_Xml.json")).Replace("-", string.Empty));
        // No scan was started: the project still has only the one.
        Assert.Single(Regex.Matches((await agent.RunAsync("--list-results", "--project-name", "demo")).Output, " Done files: "));
    }

    [Fact]
    public async Task ListResults_PrintsEveryScanOfTheProject()
    {
        using var agent = new Agent();
        await using var server = await agent.StartServerAsync();
        var (_, scanId) = await ScanAsync(agent);

        var run = await agent.RunAsync("--list-results", "--project-name", "demo");

        Assert.Equal(0, run.ExitCode);
        // Each scan is one line: its id, two whitespace-free fields, then the done count and issue
        // counts. With one file and no findings, these read 1/1 and all zeros.
        Assert.Matches($"{scanId} \\S+ \\S+ Done files: 1/1 high: 0 medium: 0 low: 0 potential: 0 policy: Confirmed", run.Output);
    }

    [Fact]
    public async Task UnknownProjectOrScan_EndsWithProjectNotFound()
    {
        using var agent = new Agent();
        await using var server = await agent.StartServerAsync();
        var (projectId, _) = await ScanAsync(agent);

        // A random scan id under a real project and an unknown project name both end with exit
        // code 4.
        Assert.Equal(4, (await agent.RunAsync("--project-id", projectId, "--scan-result-id", Guid.NewGuid().ToString("N"), "--reports-folder", agent.Home.Append("r"))).ExitCode);
        Assert.Equal(4, (await agent.RunAsync("--list-results", "--project-name", "missing")).ExitCode);
    }
}
