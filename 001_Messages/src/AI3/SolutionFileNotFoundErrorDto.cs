/*
 * Error details carrying one path under MessagePack key 0; the registry knows it as
 * SolutionFileNotFound.
 */
using Newtonsoft.Json;

namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class SolutionFileNotFoundErrorDto : ErrorDetailsDto
    {
        [JsonConstructor, MessagePack.SerializationConstructor]
        public SolutionFileNotFoundErrorDto(string path)
        {
            Path = path;
        }

        [MessagePack.Key(0)]
        public string Path { get; set; }
    }
}
