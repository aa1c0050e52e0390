/*
 * Root contract for scan settings. It holds an id, a name and mail sender parameters, plus typed
 * views for each language and scanner section. Every section view is marked IgnoreMember for
 * MessagePack, and the MessagePack union resolves to ScanSettings. The contract also covers
 * equality, cloning and copying values in from another instance.
 */
using System;
using MessagePack;
using Messages.AI2;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    [Union(0, typeof(ScanSettings))]
    public interface IScanSettings : IEquatable<IScanSettings>
    {
        Guid Id { get; }
        string Name { get; set; }

        [IgnoreMember]
        ISourceScanSettings Source { get; }

        [IgnoreMember]
        IJavaSettings Java { get; }

        [IgnoreMember]
        ICSharpSettings DotNet { get; }

        [IgnoreMember]
        IJavaScriptSettings JavaScript { get; }

        [IgnoreMember]
        IPythonSettings Python { get; }

        [IgnoreMember]
        IPhpSettings PHP { get; }

        [IgnoreMember]
        IBinarySettings Binary { get; }

        [IgnoreMember]
        IPmTaintSettings PmTaint { get; }

        [IgnoreMember]
        IConfigSettings Configuration { get; }

        [IgnoreMember]
        IBlackBoxSettings BlackBox { get; }

        [IgnoreMember]
        ICommonSettings Common { get; }

        ReportMailSenderParameters ReportMailSenderParameters { get; set; }

        /// <summary>
        /// Clone returns a new IScanSettings, with asCopy defaulting to false, while UpdateFrom
        /// overwrites this instance from the given settings.
        /// </summary>
        IScanSettings Clone(bool asCopy = false);
        void UpdateFrom(IScanSettings settings);
    }
}
