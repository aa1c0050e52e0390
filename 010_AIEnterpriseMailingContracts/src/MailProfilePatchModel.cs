/*
 * Describes a partial update to a mail profile, in which every member is nullable and null means
 * the value was not supplied. FillNullFields merges a stored MailProfileModel into the gaps, so a
 * later conversion into a full MailProfileModel sees the stored values wherever the patch left
 * nothing.
 */
using MessagePack;

namespace AI.Enterprise.Mailing.Contracts
{
    [MessagePackObject()]
    public class MailProfilePatchModel
    {
        [Key("authentication")]
        public MailAuthenticationPatch Authentication { get; set; }

        [Key("profileName")]
        public string ProfileName { get; set; }

        [Key("compressReport")]
        public bool? CompressReport { get; set; }

        [Key("subject")]
        public string Subject { get; set; }

        [Key("smtpServerAddress")]
        public string SmtpServerAddress { get; set; }

        [Key("port")]
        public int? Port { get; set; }

        [Key("senderEmail")]
        public string SenderEmail { get; set; }

        [Key("enableSsl")]
        public bool? EnableSsl { get; set; }

        [Key("considerCertificateErrors")]
        public bool? ConsiderCertificateErrors { get; set; }
        public void FillNullFields(MailProfileModel mailProfileModel)
        {
            // With no stored profile the patch is left as it is, so Port may stay null.
            if (mailProfileModel == null) return;

            this.CompressReport ??= mailProfileModel.CompressReport;
            this.ProfileName ??= mailProfileModel.ProfileName;

            this.Subject ??= mailProfileModel.Subject;
            this.SmtpServerAddress ??= mailProfileModel.SmtpServerAddress;
            this.Port ??= mailProfileModel.Port;
            this.SenderEmail ??= mailProfileModel.SenderEmail;

            var authentication = mailProfileModel.Authentication;

            if (authentication != null)
            {
                // With no authentication in the patch, the stored one is copied whole; otherwise
                // only its null members are filled below. For example, Username "new" with
                // Password null keeps "new" and takes the stored password. Empty strings count as
                // supplied and are not replaced.
                this.Authentication ??= new MailAuthenticationPatch
                {
                    IsAuthRequired = authentication.IsAuthRequired,
                    Username = authentication.Username,
                    Password = authentication.Password,
                };

                this.Authentication.IsAuthRequired ??= authentication.IsAuthRequired;
                this.Authentication.Username ??= authentication.Username;
                this.Authentication.Password ??= authentication.Password;
            }

            this.EnableSsl ??= mailProfileModel.EnableSsl;
            this.ConsiderCertificateErrors ??= mailProfileModel.ConsiderCertificateErrors;
        }
    }
}
