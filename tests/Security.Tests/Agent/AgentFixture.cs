using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using EnterpriseServer;
using Microsoft.AspNetCore.Builder;

namespace Security.Tests.Agent;

/// <summary>
/// Runs the real agent program (005's build output) as a process with HOME in a temporary folder,
/// and the stand-in server on a free loopback port. The program holds a machine-wide mutex, so
/// its tests run one at a time in this collection.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class AgentCollection
{
    public const string Name = "Agent";
}

public sealed record AgentRun(int ExitCode, string Output);

public sealed class Agent : IDisposable
{
    public const string Token = "agent-access-token";

    private static string ProgramPath => AgentProgram.Path;
    private readonly TempFolder _home = new();

    public SystemPath Home => _home.Path;

    public SystemPath File(string relativePath, string text = "x") => _home.File(relativePath, text);

    /// <summary>
    /// Starts the stand-in and points the agent's settings at it.
    /// </summary>
    public async Task<WebApplication> StartServerAsync(params string[] options)
    {
        var url = $"http://127.0.0.1:{FreePort()}";
        var server = StandInServer.Build(new[] { "--urls", url, "--AccessToken", Token, "--StageDelayMilliseconds", "100" }.Concat(options).ToArray());
        await server.StartAsync();
        Assert.Equal(0, (await RunAsync("--set-settings", "-u", url, "-t", Token)).ExitCode);
        return server;
    }

    public async Task<AgentRun> RunAsync(params string[] args)
    {
        using var process = Start(args);
        var output = process.StandardOutput.ReadToEndAsync();
        var errors = process.StandardError.ReadToEndAsync();
        using var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(2));
        await process.WaitForExitAsync(timeout.Token);
        return new AgentRun(process.ExitCode, await output + await errors);
    }

    public Process Start(params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Home };
        start.ArgumentList.Add(ProgramPath);
        foreach (var arg in args)
            start.ArgumentList.Add(arg);
        start.Environment["HOME"] = Home;
        return Process.Start(start);
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose() => _home.Dispose();
}

public static class AgentProgram
{
    public static readonly string Path = Find();

    /// <summary>
    /// The program in 005's output folder of the configuration the tests are built in.
    /// </summary>
    private static string Find()
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        var configuration = directory.Parent!.Name;
        while (!System.IO.File.Exists(System.IO.Path.Combine(directory.FullName, "Security.sln")))
            directory = directory.Parent!;

        return System.IO.Path.Combine(directory.FullName, "005_AI", "bin", configuration, "net10.0", "AI.Shell.dll");
    }

}
