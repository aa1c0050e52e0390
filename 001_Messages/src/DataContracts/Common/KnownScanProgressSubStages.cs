/*
 * String names of the sub-stages reported in scan progress. Each constant's prefix gives its
 * stage: VFS setup, initialize, precheck or finalize.
 */
namespace Messages.DataContracts.Common;

public static class KnownScanProgressSubStages
{
    /// <summary>
    /// Unlike the other values, this text contains a space.
    /// </summary>
    public const string VFSSetup_ProjectPreparation = "Project Preparation";
        
    public const string Initialize_RestoreScanData = "RestoreScanData";

    /// <summary>
    /// DownloadingDependencies and DependenciesDownloading are different strings, so the code that
    /// reports a sub-stage and the code that listens for it must use the same constant.
    /// </summary>
    public const string Precheck_DownloadingDependencies = "DownloadingDependencies";
    public const string Precheck_DependenciesDownloading = "DependenciesDownloading";
    public const string Precheck_UserPackagesPreprocessing = "UserPackagesPreprocessing";
    public const string Precheck_UserPackagesDetecting = "UserPackagesDetecting";
    public const string Precheck_JspDecompiling = "JspDecompiling";
    public const string Precheck_Preprocessing = "Preprocessing";
    public const string Precheck_Instrumenting = "Instrumenting";
    public const string Precheck_Decompiling = "Decompiling";
    public const string Precheck_MissingPackagesDetecting = "MissingPackagesDetecting";
    public const string Precheck_CodeModelGeneration = "CodeModelGeneration";
    public const string Precheck_Building = "Building";

    public const string Finalize_StoringResults = "StoringResults";

    public const string Initialize_StartingAic = "StartingAic";
}
