using MessagePack;
using System;

namespace AI.Enterprise.Mailing.Contracts
{
    /// <summary>
    /// Declares its own Id with the same "id" key as the base Id, which it hides; keep both in mind
    /// when changing either.
    /// </summary>
    [MessagePackObject()]
    public class MailProfileModelWithId : MailProfileModel
    {
        [Key("id")]
        public Guid Id { get; set; }
    }
}
