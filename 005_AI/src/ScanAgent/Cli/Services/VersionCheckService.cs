/*
 * Asks the server whether this client version is allowed for the "aisa" client type, treating a
 * server reply that the client type does not exist as not allowed.
 */
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Linq;
using AI.Enterprise.API.Client;
using AI.Enterprise.Contracts;
using AI.Domain.API.Error;
using AI.Enterprise.Contracts.ApiException;
using AI.ScanAgent.Common.Interfaces;

namespace AI.ScanAgent.Cli.Services;

internal class VersionCheckService : IVersionCheckService
{
    private const string ClientTypeName = "aisa";

    private readonly ApiClientFacade _apiClientFacade;
    private readonly string? _currentVersion;

    public VersionCheckService(ApiClientFacade apiClientFacade, IVersionProvider versionProvider)
    {
        _apiClientFacade = apiClientFacade;
        _currentVersion = versionProvider.ClientVersion?.Version;
    }

    public async Task<bool> CurrentVersionIsActualAsync(CancellationToken cancellationToken)
    {
        try
        {
            // Only the part before the first '-' is sent, so "1.2.3-beta" becomes "1.2.3"; a null
            // version is passed as null.
            return await _apiClientFacade.UpdateClient.IsVersionAllowedAsync(ClientTypeName, _currentVersion?.Split('-').FirstOrDefault(), InvokeOptions.DefaultOptions, cancellationToken);
        }
        catch(EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.ClientTypeIsNotExist)
        {
            return false;
        }
    }
}
