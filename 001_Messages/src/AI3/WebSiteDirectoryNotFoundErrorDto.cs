/*
 * Error details carrying one path under MessagePack key 0; only the trailing Dto is removed, so it
 * registers as WebSiteDirectoryNotFoundError.
 */
using Newtonsoft.Json;

namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class WebSiteDirectoryNotFoundErrorDto : ErrorDetailsDto
    {
        [JsonConstructor, MessagePack.SerializationConstructor]
        public WebSiteDirectoryNotFoundErrorDto(string path)
        {
            Path = path;
        }

        [MessagePack.Key(0)]
        public string Path { get; set; }
    }
}
