using MessagePack;
using System;

namespace AI.Enterprise.Mailing.Contracts
{
    /// <summary>
    /// A mail profile sent with its Id, which the base class serializes under the "id" key.
    /// </summary>
    [MessagePackObject()]
    public class MailProfileModelWithId : MailProfileModel
    {
    }
}
