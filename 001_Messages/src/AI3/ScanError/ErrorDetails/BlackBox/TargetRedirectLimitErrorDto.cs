/*
 * Empty MessagePack error details class that adds no members to ErrorDetailsDto.
 */
using MessagePack;

namespace Messages.AI3.ScanError.ErrorDetails.BlackBox;

[MessagePackObject]
public class TargetRedirectLimitErrorDto : ErrorDetailsDto
{
}
