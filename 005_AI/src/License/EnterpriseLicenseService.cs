using System;
using System.Linq;
using System.Threading.Tasks;
using AI.Domain.ScanSettings.Enums;
using AI.Enterprise.Contracts.Clients.License;
using AI.Enterprise.Models.License;
using AI.License.Common;
using Microsoft.Extensions.Logging;

namespace AI.License.Common
{
    public interface ILicenseService
    {
        /// <summary>
        /// Reads the licence from the server again.
        /// </summary>
        Task RefreshAsync();

        /// <summary>
        /// True while a licence was read and has not expired.
        /// </summary>
        bool IsValid();

        bool ContainsLanguage(ProgrammingLanguageGroup languageGroup);
    }
}

namespace AI.License
{
    /// <summary>
    /// The server's licence, as last read by RefreshAsync; before that nothing is licensed.
    /// </summary>
    public class EnterpriseLicenseService : ILicenseService
    {
        private readonly ILogger<EnterpriseLicenseService> _logger;
        private readonly IEnterpriseLicenseApiClient _licenseApiClient;
        private EnterpriseLicenseModel _license;

        public EnterpriseLicenseService(ILogger<EnterpriseLicenseService> logger, IEnterpriseLicenseApiClient licenseApiClient)
        {
            _logger = logger;
            _licenseApiClient = licenseApiClient;
        }

        public async Task RefreshAsync()
        {
            _license = await _licenseApiClient.GetLicenseDataAsync();
            _logger.LogDebug("Licence valid till {}", _license?.EndDate);
        }

        public bool IsValid() => _license != null && _license.EndDate >= _license.CurrentDate;

        public bool ContainsLanguage(ProgrammingLanguageGroup languageGroup)
            => IsValid() && (_license.Languages ?? Array.Empty<ProgrammingLanguageGroup>()).Contains(languageGroup);
    }
}
