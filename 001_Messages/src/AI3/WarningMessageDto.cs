namespace Messages.AI3
{
    using System.Collections.Generic;
    using MessagePack;
    using Newtonsoft.Json;

    /// <summary>
    /// Class used to represent and transfer of vulnerability related StepMessage warnings.
    /// </summary>
    [MessagePackObject]
    public sealed class WarningMessageDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WarningMessageDto"/> class.
        /// </summary>
        /// <param name="type"> Warning type. </param>
        /// <param name="message"> Warning message. </param>
        /// <param name="parameters"> Message formatting parameters. </param>
        [JsonConstructor]
        [SerializationConstructor]
        public WarningMessageDto(string type, string message, IEnumerable<int> parameters)
        {
            // Both Newtonsoft.Json and MessagePack build the object through this constructor,
            // because the properties have no setters. The parameters reference is stored as given,
            // including null, and is not copied.
            Type = type;
            Message = message;
            Parameters = parameters;
        }

        /// <summary>
        /// Gets the type of the warning.
        /// </summary>
        [JsonProperty("WarningType")]
        [Key(0)]
        public string Type { get; }

        /// <summary>
        /// Gets the warnings message.
        /// </summary>
        [JsonProperty("WarningMessage")]
        [Key(1)]
        public string Message { get; }

        /// <summary>
        /// Gets the message formatting parameters.
        /// </summary>
        [JsonProperty("WarningParameters")]
        [Key(2)]
        public IEnumerable<int> Parameters { get; }
    }
}
