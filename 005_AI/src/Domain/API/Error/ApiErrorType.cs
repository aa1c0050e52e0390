namespace AI.Domain.API.Error
{
    /// <summary>
    /// The error codes the server answers a failed call with.
    /// </summary>
    public enum ApiErrorType
    {
        Unknown,
        Unauthorized,
        NotFound,
        ProjectNotFound,
        ProjectNameNotFound,
        ProjectNameAlreadyExists,
        ScanResultNotFound,
        NoReports,
        ModelValidateError,
        BlackBoxSettingsValidateError,
        MailProfileNameUndefined,
        LicenseLimitsExceeded,
        ScanAgentNotFound,
        ProjectScanningAlreadyInProgress,
        NoSelectedScanModules,
        ClientTypeIsNotExist,
    }
}
