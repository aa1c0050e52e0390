/*
 * Carries a reduced mail profile (its id, profile name and SMTP server address), serialized with
 * MessagePack under string keys.
 */
using MessagePack;
using System;
using System.Net.Mail;

namespace AI.Enterprise.Mailing.Contracts
{
    [MessagePackObject()]
    public class LightMailProfileModel
    {
        [Key("id")]
        public Guid Id { get; set; }

        [Key("profileName")]
        public string ProfileName { get; set; }

        [Key("smtpServerAddress")]
        public string SmtpServerAddress { get; set; }
    }
}
