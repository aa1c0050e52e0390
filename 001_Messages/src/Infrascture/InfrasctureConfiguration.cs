/*
 * Holds the infrastructure settings tree as mutable MessagePack objects. The root groups
 * environment paths and component versions, database location and storage mode, scan behaviour,
 * message queue credentials and logging options. Scan behaviour in turn nests incremental-rescan
 * and dependency-check settings. Every member uses a string key equal to its property name, so the
 * tree is encoded as nested maps. Constructors create the nested sections and set a few non-zero
 * defaults, and every other value starts at its type default.
 */
using AI.Logging.Contracts;
using MessagePack;
using Messages.DataContracts;

namespace Messages.Infrascture
{
    [MessagePackObject]
    public sealed class DataBaseConfiguration
    {
        /// <summary>
        /// String keys make the encoded map independent of member order. The key text, not the
        /// property name, is what must stay stable for stored configuration to keep loading.
        /// </summary>
        [Key("DataBaseDirectory")]
        public string DataBaseDirectory { get; set; }

        [Key("StorageMode")]
        public StorageMode StorageMode { get; set; }

        [Key("DataBaseConnectionString")]
        public string DataBaseConnectionString { get; set; }
    }

    [MessagePackObject]
    public sealed class DependencyCheckSettings
    {
        [Key("IsAutoUpdateEnabled")]
        public bool IsAutoUpdateEnabled { get; set; }

        [Key("AutoUpdateBaseUrl")]
        public string AutoUpdateBaseUrl { get; set; }

        [Key("AutoUpdateModifiedUrl")]
        public string AutoUpdateModifiedUrl { get; set; }

        [Key("DataBaseFolder")]
        public string DataBaseFolder { get; set; }

        [Key("AutoUpdateRetireJsUrl")]
        public string AutoUpdateRetireJsUrl { get; set; }
    }

    /// <summary>
    /// Inside the Messages.Infrascture namespace this class hides System.Environment, so code here
    /// that needs the framework type must name it in full.
    /// </summary>
    [MessagePackObject]
    public sealed class Environment
    {
        [Key("BaseDirectory")]
        public string BaseDirectory { get; set; }

        [Key("ApplicationDataDirectory")]
        public string ApplicationDataDirectory { get; set; }

        [Key("LogDirectory")]
        public string LogDirectory { get; set; }

        [Key("TempDirectory")]
        public string TempDirectory { get; set; }

        [Key("ApplicationName")]
        public string ApplicationName { get; set; }

        [Key("InstalatorVersion")]
        public ComponentVersion InstalatorVersion { get; set; }

        [Key("ClientVersion")]
        public ComponentVersion ClientVersion { get; set; }

        [Key("SubFolderName")]
        public string SubFolderName { get; set; }
    }

    [MessagePackObject]
    public sealed class IncrementOptions
    {
        public IncrementOptions()
        {
            // Rescanning when new files are added is on unless a configuration sets it to false.
            RescanOnNewFilesAdded = true;
        }

        [Key("RescanOnNewFilesAdded")]
        public bool RescanOnNewFilesAdded { get; set; }
    }

    [MessagePackObject]
    public sealed class InfrasctureConfiguration : IInfrasctureConfiguration
    {
        /// <summary>
        /// Creates each of the five nested sections of the root, so callers can set nested values
        /// without null checks. The two settings objects inside LogOptions are not created here and
        /// start as null.
        /// </summary>
        public InfrasctureConfiguration()
        {
            Environment = new Environment();
            DataBaseConfiguration = new DataBaseConfiguration();
            ScanEnvironment = new ScanEnvironment();
            QueueCredentials = new QueueCredentials();
            LogOptions = new LogOptions();
        }

        [Key("Environment")]
        public Environment Environment { get; set; }

        [Key("DataBaseConfiguration")]
        public DataBaseConfiguration DataBaseConfiguration { get; set; }

        [Key("ScanEnvironment")]
        public ScanEnvironment ScanEnvironment { get; set; }

        [Key("QueueCredentials")]
        public QueueCredentials QueueCredentials { get; set; }

        [Key("LogOptions")]
        public LogOptions LogOptions { get; set; }
    }

    [MessagePackObject]
    public sealed class LogOptions
    {
        [Key("LogLevel")]
        public LogLevel LogLevel { get; set; }

        [Key("ProxyCLogLevel")]
        public LogLevel ProxyCLogLevel { get; set; }

        [Key("IsExtensively")]
        public bool IsExtensively { get; set; }

        [Key("ElasticSearchSettings")]
        public ElasticSearchSettings ElasticSearchSettings { get; set; }

        [Key("SplunkSettings")]
        public SplunkSettings SplunkSettings { get; set; }
    }

    [MessagePackObject]
    public sealed class QueueCredentials
    {
        [Key("Username")]
        public string Username { get; set; }

        [Key("Password")]
        public string Password { get; set; }

        [Key("Host")]
        public string Host { get; set; }

        /// <summary>
        /// No constructor sets a port, so it stays 0 until a configuration supplies one.
        /// </summary>
        [Key("Port")]
        public int Port { get; set; }
    }

    [MessagePackObject]
    public sealed class ScanEnvironment
    {
        public ScanEnvironment()
        {
            // The preprocessing timeout starts at 3600 in whatever unit its consumer applies. Both
            // diff flags start as false.
            PreprocessingTimeout = 3600;
            IncrementOptions = new IncrementOptions();
            DependencyCheckSettings = new DependencyCheckSettings();
        }

        [Key("PreprocessingTimeout")]
        public int PreprocessingTimeout { get; set; }

        [Key("IgnoreLineNumbersOnDiff")]
        public bool IgnoreLineNumbersOnDiff { get; set; }

        [Key("IncrementOptions")]
        public IncrementOptions IncrementOptions { get; set; }

        [Key("IgnoreAdditionalConditionOnDiff")]
        public bool IgnoreAdditionalConditionOnDiff { get; set; }

        [Key("DependencyCheckSettings")]
        public DependencyCheckSettings DependencyCheckSettings { get; set; }

        [Key("CoreTransportConnectionType")]
        public Utilities.Common.Net.TransportConnectionType CoreTransportConnectionType { get; set; }
    }
}
