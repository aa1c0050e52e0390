/*
 * Error detail with no data; only its type name identifies it.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class ParseParametersErrorDto : ErrorDetailsDto
{
}
