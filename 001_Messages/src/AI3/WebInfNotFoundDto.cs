/*
 * Error details holding two paths under MessagePack keys 0 and 1 and camel-case JSON names; with
 * no Error suffix it registers as WebInfNotFound.
 */
using Newtonsoft.Json;

namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class WebInfNotFoundDto : ErrorDetailsDto
    {
        [JsonConstructor, MessagePack.SerializationConstructor]
        public WebInfNotFoundDto(string fileToDecompile, string pathForWebInf)
        {
            FileToDecompile = fileToDecompile;
            PathForWebInf = pathForWebInf;
        }

        [MessagePack.Key(0), JsonProperty("fileToDecompile")]
        public string FileToDecompile { get; set; }

        [MessagePack.Key(1), JsonProperty("pathForWebInf")]
        public string PathForWebInf { get; set; }
    }
}
