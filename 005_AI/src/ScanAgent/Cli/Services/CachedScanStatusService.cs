/*
 * Caches scan progress and scan statistics for one project and scan result, fetched through the
 * facade's projects client, so frequent polling reaches the server at most once per 10 seconds for
 * each of the two values. Initialize must be called first, and both getters throw
 * InvalidOperationException otherwise. Each getter keeps its own timestamp and cached model,
 * measured with local DateTime.Now.
 */
using AI.Enterprise.Contracts.Clients;
using AI.Enterprise.Models.ScanResult;

namespace AI.ScanAgent.Cli.Services;

internal class CachedScanStatusService
{
    private readonly ApiClientFacade _apiFacade;
    private readonly TimeSpan _cacheLiveTime = TimeSpan.FromSeconds(10);
    private DateTime _lastProgressUpdateTime = DateTime.MinValue;
    private DateTime _lastStatisticsUpdateTime = DateTime.MinValue;
    private Guid _projectId;
    private Guid _scanResultId;
    private bool _isInitialized = false;

    private ScanProgressModel _lastScanProgress;
    private ScanStatisticModel _lastScanStatistic;

    public CachedScanStatusService(ApiClientFacade apiFacade)
    {
        _apiFacade = apiFacade;
    }

    public void Initialize(Guid projectId, Guid scanResultId)
    {
        _projectId = projectId;
        _scanResultId = scanResultId;
        _isInitialized = true;
    }

    public async Task<ScanProgressModel> GetScanProgressAsync()
    {
        if (!_isInitialized)
        {
            throw new InvalidOperationException("Service is not initialized");
        }

        var currentTime = DateTime.Now;
        // Timestamps start at DateTime.MinValue, so the first call always fetches. After a fetch
        // at t=0 s, calls up to t=10 s return the cached model, and a call at t=11 s fetches
        // again.
        if (currentTime - _lastProgressUpdateTime <= _cacheLiveTime)
        {
            return _lastScanProgress;
        }

        // The timestamp is recorded before the request, so the 10-second window counts from when
        // the request started.
        _lastProgressUpdateTime = currentTime;
        _lastScanProgress =
            await _apiFacade.ProjectApiClient.GetScanProgressAsync(_projectId, _scanResultId);
        return _lastScanProgress;
    }

    public async Task<ScanStatisticModel> GetScanStatisticAsync()
    {
        if (!_isInitialized)
        {
            throw new InvalidOperationException("Service is not initialized");
        }

        var currentTime = DateTime.Now;
        if (currentTime - _lastStatisticsUpdateTime <= _cacheLiveTime)
        {
            return _lastScanStatistic;
        }

        _lastStatisticsUpdateTime = currentTime;
        _lastScanStatistic =
            await _apiFacade.ProjectApiClient.GetScanStatisticAsync(_projectId, _scanResultId);
        return _lastScanStatistic;
    }
}
