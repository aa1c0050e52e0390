/*
 * Error details with no fields, registered as UnknownRequestError.
 */
namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class UnknownRequestErrorDto : ErrorDetailsDto
    { }
}
