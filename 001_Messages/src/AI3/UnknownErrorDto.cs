/*
 * Error details with no fields, registered as UnknownError.
 */
namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class UnknownErrorDto : ErrorDetailsDto
    { }
}
