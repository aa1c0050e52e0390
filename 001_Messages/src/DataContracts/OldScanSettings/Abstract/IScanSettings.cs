/*
 * Root contract of an older scan configuration: an Id, a name, report mail parameters, and typed
 * views such as Java, DotNet, PmTaint or Common, each exposing one slice of the settings. The
 * views carry IgnoreMember, which marks them to be skipped by MessagePack. Implementations can be
 * compared through IEquatable, copied with Clone, or overwritten in place from another instance
 * with UpdateFrom.
 */
using System;

using MessagePack;

using Messages.AI2;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    [Union(0, typeof(ScanSettings))]
    public interface IScanSettings : IEquatable<IScanSettings>
    {
        public Guid Id { get; }

        public string Name { get; set; }

        [IgnoreMember]
        public ISourceScanSettings Source { get; }

        [IgnoreMember]
        public IJavaSettings Java { get; }

        [IgnoreMember]
        public ICSharpSettings DotNet { get; }

        [IgnoreMember]
        public IJavaScriptSettings JavaScript { get; }

        [IgnoreMember]
        public IPythonSettings Python { get; }

        [IgnoreMember]
        public IPhpSettings PHP { get; }

        [IgnoreMember]
        public IBinarySettings Binary { get; }
        
        [IgnoreMember]
        public IPmTaintSettings PmTaint { get; }

        [IgnoreMember]
        public IConfigSettings Configuration { get; }

        [IgnoreMember]
        public IBlackBoxSettings BlackBox { get; }

        [IgnoreMember]
        public ICommonSettings Common { get; }

        public ReportMailSenderParameters ReportMailSenderParameters { get; set; }

        public IScanSettings Clone(bool asCopy = false);

        public void UpdateFrom(IScanSettings settings);
    }
}
