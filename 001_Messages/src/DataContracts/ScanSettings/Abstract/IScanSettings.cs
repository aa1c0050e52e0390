using System;
using MessagePack;
using Messages.AI2;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    /// <summary>
    /// See ScanSettings class for descriptions
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface IScanSettings : IEquatable<IScanSettings>
    {
        /// <summary>
        /// Guid of the settings
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Name of the settings. Unique.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Most frequently used settings from setting types
        /// </summary>
        [IgnoreMember]
        ISourceScanSettings Source { get; }

        /// <summary>
        /// Java-specific settings
        /// </summary>
        [IgnoreMember]
        IJavaSettings Java { get; }

        /// <summary>
        /// .Net-specific settings
        /// </summary>
        [IgnoreMember]
        ICSharpSettings DotNet { get; }

        /// <summary>
        /// JS-specific settings
        /// </summary>
        [IgnoreMember]
        IJavaScriptSettings JavaScript { get; }

        /// <summary>
        /// Python-specific settings
        /// </summary>
        [IgnoreMember]
        IPythonSettings Python { get; }

        /// <summary>
        /// PHP-specific settings
        /// </summary>
        [IgnoreMember]
        IPhpSettings PHP { get; }

        /// <summary>
        /// Binary-specific settings
        /// </summary>
        [IgnoreMember]
        IBinarySettings Binary { get; }

        /// <summary>
        /// PM and Taint settings
        /// </summary>
        [IgnoreMember]
        IPmTaintSettings PmTaint { get; }

        /// <summary>
        /// Configuration for hybrid engine (PM + Taint)
        /// </summary>
        [IgnoreMember]
        IConfigSettings Configuration { get; }

        /// <summary>
        /// BlackBox-specific settings
        /// </summary>
        [IgnoreMember]
        IBlackBoxSettings BlackBox { get; }

        /// <summary>
        /// Setting for all engines
        /// </summary>
        [IgnoreMember]
        ICommonSettings Common { get; }

        /// <summary>
        /// Email notification settings
        /// </summary>
        ReportMailSenderParameters ReportMailSenderParameters { get; set; }

        /// <summary>
        /// Clones the current setting. Does not copy paths in case of a copy.
        /// </summary>
        IScanSettings Clone(bool asCopy = false);

        /// <summary>
        /// Copies values from another settings object into this one.
        /// </summary>
        void UpdateFrom(IScanSettings settings);
    }
}
