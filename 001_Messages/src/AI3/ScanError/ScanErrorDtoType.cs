/*
 * Byte codes for scan failure categories. They range from authentication and connection problems
 * through build, dependency and project-loading errors to timeouts and target availability. After
 * UnknownError, members are numbered 1 through 67 in roughly alphabetical order. Each code is
 * defined by its explicit number, not by its position. A new member placed in alphabetical
 * position must therefore get a fresh number instead of renumbering the ones after it.
 */
namespace Messages.AI3.ScanError
{
    public enum ScanErrorDtoType : byte
    {
        /// <summary>
        /// UnknownError is 0, the enum's default, so a field that was never set reads as
        /// UnknownError.
        /// </summary>
        UnknownError = 0,
        AuthFailed = 1,
        CanNotCreateProjectError = 2,
        CanNotCreateSolution = 3,
        ClassDeclarationCollision = 4,
        ComposerError = 5,
        ConfigFormatError = 6,
        ConfigurationError = 7,
        ConnectionError = 8,
        ConnectionFailed = 9,
        ConnectionTimeout = 10,
        CustomRulesFormatError = 11,
        DNSResolvingError = 12,
        DownloadLimitExceeded = 13,
        EmergencyError = 14,
        EncodingError = 15,
        EntryPointScanError = 16,
        ErrorWhileDecompiling = 17,
        FileNotFoundError = 18,
        FileNotFoundNetCoreError = 19,
        FileNotIncludedInAnyProject = 20,
        FileOperationError = 21,
        IncompatibleStartupParameters = 22,
        IncorrectStartupParameter = 23,
        InsufficientMemory = 24,
        InvalidCache = 25,
        InvalidResultProtocolVersion = 26,
        InvalidTarget = 27,
        JavaVersionError = 28,
        JdkNotFound = 29,
        LanguageLevelError = 30,
        MavenError = 31,
        MissingLocation = 32,
        ModeOptionsCollision = 33,
        MsBuildToolsNotFoundError = 34,
        MultipleSolutionsFoundError = 35,
        NonFileSystemReferenceError = 36,
        NoResourceToScanInAppDir = 37,
        NotFoundDependency = 38,
        NotFoundPackage = 39,
        NotFoundUserPackageWithSpecifiedPrefix = 40,
        NpmExecutionError = 41,
        NugetExecutionError = 42,
        ParseParametersError = 43,
        PatternError = 44,
        PackagesRestoreError = 45,
        PrecheckBeforePreprocessing = 46,
        PreprocessingTimeoutError = 47,
        ProjectFileNotFoundError = 48,
        ProjectLoadingError = 49,
        ProxyError = 50,
        RedirectFailed = 51,
        RedirectLimitExceeded = 52,
        /// <summary>
        /// Three separate timeout codes exist side by side, ScanTimeout, ScanTimeoutError and
        /// ScanGlobalTimeoutError, each with its own value.
        /// </summary>
        ScanTimeout = 53,
        ScanTimeoutError = 54,
        ScanGlobalTimeoutError = 55,
        SolutionFileNotFoundError = 56,
        SolutionLoadingError = 57,
        SourceDirectoryNotFound = 58,
        SyntaxError = 59,
        TargetHttpError = 60,
        TargetPageIsStaticError = 61,
        TargetUnavailableError = 62,
        UnknownRequestError = 63,
        UnpackNameCollision = 64,
        UnreachableRedirectError = 65,
        WebInfNotFound = 66,
        WebSiteDirectoryNotFoundError = 67
    }
}
