using System;
using MessagePack;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts
{
    /// <summary>
    /// How the reports of a finished scan are mailed: the mail profile that sends them.
    /// </summary>
    [MessagePackObject]
    public sealed class ReportMailSenderParameters : IEquatable<ReportMailSenderParameters>
    {
        [Key("mailProfileId")]
        public Guid? MailProfileId { get; set; }

        public bool Equals(ReportMailSenderParameters other)
        {
            return other != null && MailProfileId == other.MailProfileId;
        }

        public override bool Equals(object obj) => obj is ReportMailSenderParameters other && Equals(other);

        public override int GetHashCode() => new HashCode(-1723546157).Add(MailProfileId);
    }
}
