/*
 * Bundles one test-mail request: its id, the mail settings, the initiator, a locale id and a
 * cancellation token; unlike the other models it has no MessagePack keys.
 */
using AI.Mailing.Contracts;
using System;
using System.Threading;

namespace AI.Enterprise.Mailing.Contracts
{
    public class TestMailItem
    {
        public Guid TestMailId { get; set; }
        public MailSettings TestMailSettings { get; set; }
        public Guid InitiatorId { get; set; }
        public string LocaleId { get; set; }
        public CancellationToken CancellationToken { get; set; }
    }
}
