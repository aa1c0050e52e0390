// Stand-in for the analysis server: it is not the real server. It answers the calls the scan
// agent's API clients make, keeps what the agent sends in memory, and does no analysis.
namespace EnterpriseServer;

public static class Program
{
    /// <summary>
    /// Options: --urls http://127.0.0.1:PORT, --AccessToken TOKEN (the one access token accepted),
    /// --AllowedVersions 1.0.0 (the agent versions allowed, comma-separated),
    /// --StageDelayMilliseconds 200 (how long each scan stage lasts).
    /// </summary>
    public static async Task Main(string[] args)
    {
        await using var app = StandInServer.Build(args);
        await app.RunAsync();
    }
}
