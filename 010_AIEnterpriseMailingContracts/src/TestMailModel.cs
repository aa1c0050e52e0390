/*
 * Describes a test mail request: connection and sender settings that may override a stored
 * profile, plus the recipient. Nullable members mean not supplied. FillNullFields takes the
 * missing ones from a MailProfileModel, covering the same settings as the patch model except the
 * profile name and report compression.
 */
using MessagePack;
using System;

namespace AI.Enterprise.Mailing.Contracts
{
    [MessagePackObject()]
    public class TestMailModel
    {
        /// <summary>
        /// Nullable, so a request may name no profile; FillNullFields never touches the id.
        /// </summary>
        [Key("id")]
        public Guid? Id { get; set; }

        [Key("authentication")]
        public MailAuthenticationPatch Authentication { get; set; }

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

        /// <summary>
        /// Never filled from the profile, so the recipient must come from the request itself.
        /// </summary>
        [Key("emailRecipient")]
        public string EmailRecipient { get; set; }

        public void FillNullFields(MailProfileModel mailProfileModel)
        {
            if (mailProfileModel == null) return;

            this.Subject ??= mailProfileModel.Subject;
            this.SmtpServerAddress ??= mailProfileModel.SmtpServerAddress;
            this.Port ??= mailProfileModel.Port;
            this.SenderEmail ??= mailProfileModel.SenderEmail;

            var authentication = mailProfileModel.Authentication;

            if (authentication != null)
            {
                // Authentication merges as in the patch model: it is copied whole when absent,
                // otherwise only its null members are filled. A stored profile without
                // authentication leaves these fields untouched.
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
