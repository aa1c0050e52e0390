/*
 * Error details pairing a Java archive path with an unpack directory path, under MessagePack keys
 * 0 and 1 and camel-case JSON names; registered as UnpackNameCollision.
 */
using MessagePack;
using Newtonsoft.Json;

namespace Messages.AI3
{
    [MessagePackObject]
    public sealed class UnpackNameCollisionDto : ErrorDetailsDto
    {
        [JsonConstructor, SerializationConstructor]
        public UnpackNameCollisionDto(string pathToJavaArchive, string unpackedDir)
        {
            PathToJavaArchive = pathToJavaArchive;
            UnpackedDir = unpackedDir;
        }

        [Key(0), JsonProperty("pathToJavaArchive")]
        public string PathToJavaArchive { get; set; }

        [Key(1), JsonProperty("unpackedDir")]
        public string UnpackedDir { get; set; }
    }
}
