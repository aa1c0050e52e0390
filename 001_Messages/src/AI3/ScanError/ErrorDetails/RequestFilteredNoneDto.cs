/*
 * An empty, sealed MessagePack error-details type whose class alone carries meaning.
 */
using MessagePack;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class RequestFilteredNoneDto : ErrorDetailsDto
{
}
