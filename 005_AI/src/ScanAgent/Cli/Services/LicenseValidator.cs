/*
 * Checks that the local license is valid and covers every requested language group. When it does
 * not, the server's license data is fetched only to choose a more specific error, and an exception
 * is always thrown in that case.
 */
using AI.Domain.ScanSettings.Enums;
using AI.Enterprise.API.Client;
using AI.ScanAgent.Common.Exceptions;
using Microsoft.Extensions.Logging;
using AI.License.Common;
using System.Threading.Tasks;
using System;
using System.Linq;

namespace AI.ScanAgent.Cli.Services;

internal class LicenseValidator
{
    private readonly ApiClientFacade _apiFacade;
    private readonly ILicenseService _licenseService;
    private readonly ILogger<LicenseValidator> _logger;

    public LicenseValidator(ApiClientFacade apiFacade, ILicenseService licenseService, ILogger<LicenseValidator> logger)
    {
        _apiFacade = apiFacade;
        _licenseService = licenseService;
        _logger = logger;
    }

    public async Task ValidateLanguagesLicencesAsync(ProgrammingLanguageGroup[] languageLicences)
    {
        // The & operator (not &&) calls ContainsLanguage for every group, and seeding with
        // IsValid() makes the result false when the license itself is invalid; an empty array
        // passes without any check.
        if (languageLicences.Length == 0 || 
            languageLicences.Aggregate(_licenseService.IsValid(), (current, languageGroup) => current & _licenseService.ContainsLanguage(languageGroup)))
        {
            return;
        }

        Enterprise.Models.License.EnterpriseLicenseModel? license = null;
        try
        {
            // A failed request is logged at debug level and leaves license null, which falls
            // through to the generic "Invalid license" error.
            license = await _apiFacade.EnterpriseLicenseApiClient.GetLicenseDataAsync();
        }
        catch (Exception ex)
        {
            _logger.LogDebug(ex, "Getting license request was failed." +
                                 "The reason of the invalid license will not be specified");
        }

        if (license != null && license.EndDate < license.CurrentDate)
        {
            throw new InvalidLicenseException($"License expiration date '{license.EndDate}' must be after or equal '{license.CurrentDate}'");
        }

        if (license != null && languageLicences.Any(language => !license.Languages.Contains(language)))
        {
            throw new InvalidLicenseException("One of languages is not allowed by license");
        }

        throw new InvalidLicenseException("Invalid license");
    }
}
