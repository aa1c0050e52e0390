/*
 * Error details with no fields, registered as SourceDirectoryNotFound.
 */
namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class SourceDirectoryNotFoundDto : ErrorDetailsDto
    { }
}
