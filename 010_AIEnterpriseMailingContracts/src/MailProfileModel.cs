/*
 * Holds a complete mail profile, serialized with MessagePack under string keys. It is either
 * deserialized directly or built from a MailProfilePatchModel, whose nullable fields collapse to
 * concrete values. Missing booleans become false, and missing authentication becomes a
 * not-required entry with empty credentials. TrimFields strips surrounding whitespace from the
 * four text fields and needs them all non-null.
 */
using AI.Mailing.Contracts;
using MessagePack;
using System;

namespace AI.Enterprise.Mailing.Contracts
{
    [MessagePackObject()]
    public class MailProfileModel
    {
        public MailProfileModel()
        {
        }

        public MailProfileModel(MailProfilePatchModel mailProfilePatchModel)
        {
            // A null patch leaves every property at its default, including a null Authentication.
            if (mailProfilePatchModel == null) return;

            this.ProfileName = mailProfilePatchModel.ProfileName;
            this.CompressReport = mailProfilePatchModel.CompressReport.GetValueOrDefault();
            this.Subject = mailProfilePatchModel.Subject;
            this.SmtpServerAddress = mailProfilePatchModel.SmtpServerAddress;
            // Unlike the booleans, Port has no fallback: a null Port throws
            // InvalidOperationException, so the patch must carry a port, for example one that
            // FillNullFields copied from a stored profile.
            this.Port = mailProfilePatchModel.Port!.Value;
            this.SenderEmail = mailProfilePatchModel.SenderEmail;
            this.EnableSsl = mailProfilePatchModel.EnableSsl.GetValueOrDefault();
            this.ConsiderCertificateErrors = mailProfilePatchModel.ConsiderCertificateErrors.GetValueOrDefault();

            if (mailProfilePatchModel.Authentication != null)
            {
                var authenticationPatch = mailProfilePatchModel.Authentication;
                // Each nullable member collapses here; for example, a patch authentication with
                // IsAuthRequired null and Username "a" gives false and "a".
                this.Authentication = new MailAuthentication
                {
                    IsAuthRequired = authenticationPatch.IsAuthRequired.GetValueOrDefault(),
                    Username = authenticationPatch.Username,
                    Password = authenticationPatch.Password,
                };
            }

            // Reached with a null Authentication only when the patch had none, so a profile built
            // from a non-null patch always has an Authentication.
            if (this.Authentication == null)
            {
                var defaultMailAuthentication = new MailAuthentication
                {
                    IsAuthRequired = false,
                    Username = string.Empty,
                    Password = string.Empty
                };
                this.Authentication = defaultMailAuthentication;
            }
        }

        [Key("authentication")]
        public MailAuthentication Authentication { get; set; }

        [Key("id")]
        public Guid Id { get; set; }

        [Key("credentialsId")]
        public Guid? CredentialsId { get; set; }

        [Key("profileName")]
        public string ProfileName { get; set; }

        [Key("compressReport")]
        public bool CompressReport { get; set; }

        [Key("subject")]
        public string Subject { get; set; }

        [Key("smtpServerAddress")]
        public string SmtpServerAddress { get; set; }

        [Key("port")]
        public int Port { get; set; }

        [Key("senderEmail")]
        public string SenderEmail { get; set; }

        [Key("enableSsl")]
        public bool EnableSsl { get; set; }

        [Key("considerCertificateErrors")]
        public bool ConsiderCertificateErrors { get; set; }

        /// <summary>
        /// Calls Trim on each field directly, so a null ProfileName, Subject, SmtpServerAddress or
        /// SenderEmail throws NullReferenceException.
        /// </summary>
        public void TrimFields()
        {
            ProfileName = ProfileName.Trim();
            Subject = Subject.Trim();
            SmtpServerAddress = SmtpServerAddress.Trim();
            SenderEmail = SenderEmail.Trim();
        }
    }
}
