/*
 * Error details holding one file name, written as Filename in JSON and as key 0 in MessagePack.
 */
using Newtonsoft.Json;

namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class ScanTimeoutErrorDto : ErrorDetailsDto
    {
        [JsonConstructor, MessagePack.SerializationConstructor]
        public ScanTimeoutErrorDto(string filename)
        {
            FileName = filename;
        }

        [MessagePack.Key(0), JsonProperty("Filename")]
        public string FileName { get; set; }
    }
}
