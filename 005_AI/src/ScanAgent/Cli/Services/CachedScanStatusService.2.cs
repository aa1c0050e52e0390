/*
 * Caches a scan result fetched from the project API for ten seconds, so frequent status polling
 * does not call the server each time. Initialize must be called first with the project and scan
 * result ids. GetScanResultAsync then returns the stored model while the last fetch is at most 10
 * seconds old, and otherwise fetches a new one through ApiClientFacade.ProjectApiClient. The cache
 * state belongs to the instance and is not locked.
 */
using System;
using System.Threading.Tasks;
using AI.Enterprise.Models.ScanResult;

namespace AI.ScanAgent.Cli.Services
{
    /// <summary>
    /// Сервис, реализующий кеширование запроса возможного статуса скана
    /// </summary>
    internal class CachedScanStatusService
    {
        /// <summary>
        /// ProjectApiClient is read on each fetch, so the facade must already be initialized by the
        /// time a fetch happens.
        /// </summary>
        private readonly ApiClientFacade _apiFacade;

        private Guid _projectId;
        private Guid _scanResultId;

        /// <summary>
        /// The boundary is inclusive: a result fetched at second 0 is still returned at second 10
        /// and fetched again at second 11.
        /// </summary>
        private readonly TimeSpan _cacheLiveTime = TimeSpan.FromSeconds(10);

        /// <summary>
        /// MinValue makes the first call after Initialize always fetch.
        /// </summary>
        private DateTime _lastProjectUpdateTime = DateTime.MinValue;
        private bool _isInitialized;
        private ScanResultModel _lastScanResult;

        public CachedScanStatusService(ApiClientFacade apiFacade)
        {
            this._apiFacade = apiFacade;
        }

        public void Initialize(Guid projectId, Guid scanResultId)
        {
            // Calling Initialize again with other ids does not clear the cache, so a call within
            // the window still returns the result for the previous ids.
            this._projectId = projectId;
            this._scanResultId = scanResultId;
            this._isInitialized = true;
        }

        public async Task<ScanResultModel> GetScanResultAsync()
        {
            if (!_isInitialized)
            {
                throw new InvalidOperationException("Service is not initialized");
            }

            var dbTime = DateTime.Now;
            var timeFromLastUpdate = dbTime - _lastProjectUpdateTime;
            if (timeFromLastUpdate <= _cacheLiveTime)
            {
                return _lastScanResult;
            }

            // The timestamp is stored before the await. If the fetch throws, calls in the next 10
            // seconds return the previous result, which is null if no fetch has succeeded yet.
            _lastProjectUpdateTime = dbTime;
            _lastScanResult = await GetScanResultViaApiAsync();
            return _lastScanResult;
        }

        private async Task<ScanResultModel> GetScanResultViaApiAsync()
        {
            return await _apiFacade.ProjectApiClient.GetScanResultAsync(_projectId, _scanResultId);
        }
    }
}
