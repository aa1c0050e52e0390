/*
 * Implements the infrastructure settings as a MessagePack object stored as a map keyed by property
 * names.
 */
using MessagePack;
using System.Diagnostics.CodeAnalysis;

namespace Messages.Infrascture
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Used in cross-platform serialization.")]
    [MessagePackObject]
    public sealed class InfrastructureConfiguration : IInfrastructureConfiguration
    {
        /// <summary>
        /// Creating all five sections up front means a freshly built instance has no null section
        /// to guard against.
        /// </summary>
        public InfrastructureConfiguration()
        {
            Environment = new Environment();
            DataBaseConfiguration = new DataBaseConfiguration();
            ScanEnvironment = new ScanEnvironment();
            QueueCredentials = new QueueCredentials();
            LogOptions = new LogOptions();
        }

        /// <summary>
        /// Keys come from nameof, so renaming a property also renames its key, and data written
        /// under the old name no longer maps to it.
        /// </summary>
        [Key(nameof(Environment))]
        public Environment Environment { get; set; }

        [Key(nameof(DataBaseConfiguration))]
        public DataBaseConfiguration DataBaseConfiguration { get; set; }

        [Key(nameof(ScanEnvironment))]
        public ScanEnvironment ScanEnvironment { get; set; }

        [Key(nameof(QueueCredentials))]
        public QueueCredentials QueueCredentials { get; set; }

        [Key(nameof(LogOptions))]
        public LogOptions LogOptions { get; set; }
    }
}
