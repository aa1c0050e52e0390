/*
 * Runs the agent program for jobs that need no server and checks exit codes, printed text and
 * written files. It covers version output, storing connection settings and the log level, help and
 * parse errors, and the refusal of a second running copy. Connection settings land in
 * aisa/appSettings.user.json under the test's own HOME. The log level is written into
 * appSettings.json beside the program itself, so that test restores the file afterwards.
 */
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;

namespace Security.Tests.Agent;

/// <summary>
/// The jobs that need no server: version, settings, help, and the single-instance check.
/// </summary>
[Collection(AgentCollection.Name)]
public class StartTests
{
    [Fact]
    public async Task Version_PrintsTheVersion()
    {
        using var agent = new Agent();

        var run = await agent.RunAsync("--version");

        Assert.Equal(0, run.ExitCode);
        Assert.Equal("1.0.0", run.Output.Trim());
    }

    [Fact]
    public async Task SetSettings_StoresServerAndTokenForTheUser_AndRefusesBadValues()
    {
        using var agent = new Agent();

        Assert.Equal(0, (await agent.RunAsync("--set-settings", "-u", "https://scan.example:8443", "-t", "my-token")).ExitCode);
        var settings = JObject.Parse(System.IO.File.ReadAllText(agent.Home.Append("aisa", "appSettings.user.json")))["ServerConnectSettings"];
        Assert.Equal(("https://scan.example:8443", "my-token"), ((string)settings["ApiUrl"], (string)settings["AccessToken"]));

        // A non-http scheme ends with 25 and a blank token ends with 1, and each prints its own
        // message.
        var badUri = await agent.RunAsync("--set-settings", "-u", "ftp://scan.example", "-t", "my-token");
        Assert.Equal(25, badUri.ExitCode);
        Assert.Contains("only 'http' and 'https' schemes are allowed", badUri.Output);

        var blankToken = await agent.RunAsync("--set-settings", "-u", "https://scan.example", "-t", " ");
        Assert.Equal(1, blankToken.ExitCode);
        Assert.Contains("must not be empty or whitespace", blankToken.Output);
    }

    [Fact]
    public async Task SetSettings_StoresTheLogLevel_AndRefusesAnUnknownOne()
    {
        using var agent = new Agent();
        // This file sits beside the program and is shared by every run, not kept under the test's
        // HOME. The finally block therefore writes the original text back even when an assertion
        // fails.
        var programSettings = Path.Combine(Path.GetDirectoryName(AgentProgram.Path)!, "appSettings.json");
        var original = System.IO.File.ReadAllText(programSettings);
        try
        {
            Assert.Equal(0, (await agent.RunAsync("--set-settings", "--log-level", "warning")).ExitCode);
            // The level given on the command line, warning, is stored as Warn in the first NLog
            // rule's minLevel.
            Assert.Equal("Warn", (string)JObject.Parse(System.IO.File.ReadAllText(programSettings))["NLog"]["rules"][0]["minLevel"]);

            var unknown = await agent.RunAsync("--set-settings", "--log-level", "loud");
            Assert.Contains("Invalid log level: loud", unknown.Output);
            // An unknown level is checked through the exit code printed in the output (1000), not
            // through the process exit code.
            Assert.Contains("Exit code: 1000", unknown.Output);
        }
        finally
        {
            System.IO.File.WriteAllText(programSettings, original);
        }
    }

    [Fact]
    public async Task Help_IsPrinted_AndAParseErrorShowsItWithTheError()
    {
        using var agent = new Agent();

        var help = await agent.RunAsync("-h");
        // --project-name without its value is a parse error, so the run gives exit code 1, the
        // error line and the usage text.
        var error = await agent.RunAsync("--project-name");

        Assert.Equal(0, help.ExitCode);
        Assert.Contains("--project-settings-file", help.Output);
        Assert.Equal(1, error.ExitCode);
        Assert.Contains("Required argument missing for option: '--project-name'", error.Output);
        Assert.Contains("Usage:", error.Output);
    }

    [Fact]
    public async Task SecondCopy_IsRefusedWhileOneRuns()
    {
        using var agent = new Agent();
        // A server that accepts the connection and never answers keeps the first copy running.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        // The settings point at the listener that accepts but never answers, so the first copy
        // stays connected and keeps running.
        await agent.RunAsync("--set-settings", "-u", $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}", "-t", "token");
        using var first = agent.Start("--project-name", "demo");
        try
        {
            using var connected = new CancellationTokenSource(TimeSpan.FromMinutes(1));
            // Waiting for the first copy's connection shows that it has started and holds the
            // machine-wide mutex. The one-minute token fails the test if it never connects.
            using var accepted = await silent.AcceptTcpClientAsync(connected.Token);

            var second = await agent.RunAsync("--version");

            // Even --version, which needs no server, is refused with 255 while the first copy
            // runs.
            Assert.Equal(255, second.ExitCode);
            Assert.Contains("Another instance is already running", second.Output);
        }
        finally
        {
            // The first copy is killed rather than waited for, since it would keep waiting on the
            // silent listener.
            first.Kill();
            silent.Stop();
        }
    }
}
