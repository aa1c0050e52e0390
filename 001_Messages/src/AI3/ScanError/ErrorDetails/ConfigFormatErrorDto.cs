/*
 * Error detail without fields, so its type name carries the meaning.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class ConfigFormatErrorDto : ErrorDetailsDto
{
}
