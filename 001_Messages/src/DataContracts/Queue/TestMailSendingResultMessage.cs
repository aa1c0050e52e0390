/*
 * Broadcast contract carrying a test mail id, an initiator id, a bool Result and an ErrorMessage
 * string; the short constructor mints a fresh message id and chains to the full one.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class TestMailSendingResultMessage : BroadcastMessage
    {
        public TestMailSendingResultMessage(Guid testMailId, 
                                            Guid initiatorId, 
                                            bool result,
                                            string errorMessage)
            : this(Guid.NewGuid(),
                   testMailId,
                   initiatorId,
                   result,
                   errorMessage)
        { }

        /// <summary>
        /// Serializers call this constructor with the stored id, so a round trip keeps the
        /// message's identity.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public TestMailSendingResultMessage(Guid id, 
                                            Guid testMailId, 
                                            Guid initiatorId, 
                                            bool result,
                                            string errorMessage)
            : base(id)
        {
            TestMailId = testMailId;
            InitiatorId = initiatorId;
            Result = result;
            ErrorMessage = errorMessage;
        }

        [Key(1)]
        public Guid TestMailId { get; }

        [Key(2)]
        public Guid InitiatorId { get; }

        [Key(3)]
        public bool Result { get; }

        /// <summary>
        /// Any string is accepted here, null included, and nothing in this class ties its value to
        /// Result.
        /// </summary>
        [Key(4)]
        public string ErrorMessage { get; }
    }
}
