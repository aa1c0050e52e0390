/*
 * Builds the set of per-application folder and file paths under an app-data root and keeps one
 * instance per application name in a shared concurrent cache. The root is the AIC_DATA_FOLDER
 * environment variable when set. Otherwise it is local application data, or common application
 * data when the process runs as the Windows LocalSystem account. Every other path is appended to
 * that root, to the user folder, or to one another. Callers reach instances through
 * GetOrCreateInstance, which also creates the log, database, export and temp folders.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Security.Principal;
using AI.Common.PathUtils;

namespace Utilities.Common;

public class PathKeeper
{
  private const string PresetLocaleFileName = "local.e";
  private const string CurrentLocaleFileName = "curlocal.e";
  private const string NetLicenseConfigFileName = "gnclient.ini";
  private const string UidFileName = "uid";
  private const string EnterpriseSettingsFileName = "settings.aie";
  private const string DatabaseFolderName = "Database";
  private const string LogsFolderName = "Logs";
  private const string CriticalLogsFolderName = "critical";
  private const string ReportsFolderName = "Reports";
  private const string TempFolderName = "Temp";
  private const string UpdatesFolderName = "Updates";
  private const string ExportFolderName = "Export";
  private const string CurrentSessionLogDirNameFormat = "yyyyMMdd-HHmmss";

  /// <summary>
  /// Holds one instance per application name. The key ignores the subfolder name, so a later call
  /// with the same name but a different subfolder gets the first instance back.
  /// </summary>
  private static readonly ConcurrentDictionary<string, PathKeeper> _pathKeepersDictionary = new ConcurrentDictionary<string, PathKeeper>();

  public readonly SystemPath AppdataFolder;
  public readonly SystemPath UserFolder;
  public readonly SystemPath ApplicationFolder;
  public readonly SystemPath PresetLocale;
  public readonly SystemPath CurrentLocale;
  public readonly SystemPath LicenseFile;
  public readonly SystemPath DatabaseFolder;
  public readonly SystemPath LogFolder;
  public readonly SystemPath CriticalLogsFolder;
  public readonly SystemPath UserApplicationFolder;
  public readonly SystemPath ReportFolder;

  public readonly SystemPath TempFolder;
  public readonly SystemPath UpdatesFolder;
  public readonly SystemPath ExportFolder;

  public readonly SystemPath UidFile;
  public readonly SystemPath GlobalSettingsFile;
  public readonly string CommonDocumentsFolder;
  public readonly string SubFolderApplicationName;
  public readonly SystemPath CurrentSessionLogDir;
  public string ApplicationName { get; }

  /// <summary>
  /// BaseFolder and ExecutionDirectory both copy the static executing directory. Static fields are
  /// set before any instance exists, so their later position in the class does not matter.
  /// </summary>
  public readonly SystemPath BaseFolder = CurrentExecutionDirectory;
  public readonly SystemPath ExecutionPath = CurrentExecutionPath;
  public readonly SystemPath ExecutionDirectory = CurrentExecutionDirectory;

  public static readonly SystemPath CurrentExecutionPath = SystemPath.GetExecutingPath();
  public static readonly SystemPath CurrentExecutionDirectory = SystemPath.GetExecutingDirectory();

  /// <summary>
  /// Protected, so code outside the class hierarchy goes through GetOrCreateInstance and its cache.
  /// </summary>
  protected PathKeeper(string applicationName, string subApplicationFolderName, bool createDefaultFolders, bool useCommonApplicationDataFolder)
  {
    // A non-empty AIC_DATA_FOLDER replaces the root entirely, so useCommonApplicationDataFolder
    // then has no effect.
    var aicDataFolder = Environment.GetEnvironmentVariable("AIC_DATA_FOLDER");
    if (!string.IsNullOrEmpty(aicDataFolder))
    {
      AppdataFolder = aicDataFolder.AsPath();
    }
    else
    {
      var appDataFolderType = useCommonApplicationDataFolder ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData;
      AppdataFolder = Environment.GetFolderPath(appDataFolderType).AsPath();
    }

    ApplicationName = applicationName;
    SubFolderApplicationName = subApplicationFolderName;
    UserFolder = GetDocumentsFolder();
    CommonDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
    // Whitespace-only subfolder names count as absent. For application App and subfolder Sub, both
    // segments are appended to the root; with a blank subfolder, only App is appended.
    ApplicationFolder = string.IsNullOrWhiteSpace(subApplicationFolderName) ? AppdataFolder.Append(ApplicationName) : AppdataFolder.Append(ApplicationName, subApplicationFolderName);

    // Assignments follow their dependencies: ApplicationFolder comes before its children,
    // LogFolder before CriticalLogsFolder and CurrentSessionLogDir, and DatabaseFolder before
    // UidFile and GlobalSettingsFile.
    PresetLocale = ApplicationFolder.Append(PresetLocaleFileName);
    CurrentLocale = ApplicationFolder.Append(CurrentLocaleFileName);
    LicenseFile = ApplicationFolder.Append(NetLicenseConfigFileName);

    DatabaseFolder = ApplicationFolder.Append(DatabaseFolderName);
    LogFolder = ApplicationFolder.Append(LogsFolderName);
    CriticalLogsFolder = LogFolder.Append(CriticalLogsFolderName);
    // Reports sit under the user folder rather than the app-data root, so they follow the user
    // profile even when data lives in common app data.
    UserApplicationFolder = UserFolder.Append(ApplicationName);
    ReportFolder = UserApplicationFolder.Append(ReportsFolderName);
    TempFolder = ApplicationFolder.Append(TempFolderName);
    UpdatesFolder = TempFolder.Append(UpdatesFolderName);

    ExportFolder = ApplicationFolder.Append(ExportFolderName);

    UidFile = DatabaseFolder.Append(UidFileName);
    GlobalSettingsFile = DatabaseFolder.Append(EnterpriseSettingsFileName);
    // The folder name is the local time at construction in yyyyMMdd-HHmmss form, so instances
    // built within the same second share it. It is not created here.
    CurrentSessionLogDir = LogFolder.Append(DateTime.Now.ToString(CurrentSessionLogDirNameFormat));

    // Only these four folders are created. Folders such as critical logs, updates, reports and the
    // session log folder are left for callers to create.
    if (createDefaultFolders)
    {
      LogFolder.CreateDirectory();
      DatabaseFolder.CreateDirectory();
      ExportFolder.CreateDirectory();
      TempFolder.CreateDirectory();
    }
  }

  public static PathKeeper GetOrCreateInstance(string applicationName, string subFolderApplicationName)
  {
    // GetOrAdd may run the factory more than once when threads race on a new name, so folder
    // creation can repeat, but only one instance is stored and returned to every caller.
    return _pathKeepersDictionary.GetOrAdd(applicationName, (appName) => CreateInstanceInternal(appName, subFolderApplicationName, true));
  }

  private static PathKeeper CreateInstanceInternal(string applicationName, string subFolderApplicationName, bool createDefaultFolders)
  {
    var isCommonDataFolder = false;
    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
    {
      // A missing user SID, a non-LocalSystem account, or any OS other than Windows leaves local
      // application data selected.
      isCommonDataFolder = WindowsIdentity.GetCurrent().User?.IsWellKnown(WellKnownSidType.LocalSystemSid) ?? false;
    }

    return new PathKeeper(applicationName, subFolderApplicationName, createDefaultFolders, isCommonDataFolder);
  }

  private static SystemPath GetDocumentsFolder()
  {
    // Returns the user profile path, falling back to the common documents folder when the profile
    // path comes back empty.
    var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
    if (string.IsNullOrEmpty(appDataFolder))
    {
      appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
    }

    return appDataFolder.AsPath();
  }

  public override string ToString()
  {
    // Lists the paths for diagnostics; CurrentSessionLogDir is not included.
    return $"{nameof(BaseFolder)}: {BaseFolder}, {nameof(ExecutionPath)}: {ExecutionPath}, {nameof(AppdataFolder)}: {AppdataFolder}, {nameof(UserFolder)}: {UserFolder}, {nameof(ExecutionDirectory)}: {ExecutionDirectory}, {nameof(ApplicationFolder)}: {ApplicationFolder}, {nameof(PresetLocale)}: {PresetLocale}, {nameof(CurrentLocale)}: {CurrentLocale}, {nameof(LicenseFile)}: {LicenseFile}, {nameof(DatabaseFolder)}: {DatabaseFolder}, {nameof(LogFolder)}: {LogFolder}, {nameof(CriticalLogsFolder)}: {CriticalLogsFolder}, {nameof(UserApplicationFolder)}: {UserApplicationFolder}, {nameof(ReportFolder)}: {ReportFolder}, {nameof(TempFolder)}: {TempFolder}, {nameof(UpdatesFolder)}: {UpdatesFolder}, {nameof(ExportFolder)}: {ExportFolder}, {nameof(UidFile)}: {UidFile}, {nameof(GlobalSettingsFile)}: {GlobalSettingsFile}, {nameof(CommonDocumentsFolder)}: {CommonDocumentsFolder}, {nameof(SubFolderApplicationName)}: {SubFolderApplicationName}, {nameof(ApplicationName)}: {ApplicationName}";
  }
}
