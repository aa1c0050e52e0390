/*
 * Error details holding a read-only collection of compiler messages; the constructor keeps the
 * reference it is given, and the property has no setter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class YaraCompilationErrorDto : ErrorDetailsDto
    {
        [JsonConstructor, MessagePack.SerializationConstructor]
        public YaraCompilationErrorDto(IReadOnlyCollection<string> compilationErrors)
        {
            CompilationErrors = compilationErrors;
        }

        [MessagePack.Key(0), JsonProperty("compilationErrors")]
        public IReadOnlyCollection<string> CompilationErrors { get; }
    }
}
