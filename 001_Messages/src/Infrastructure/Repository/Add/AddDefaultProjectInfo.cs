/*
 * Carries one settable project folder path, serialized at MessagePack key 0.
 */
using MessagePack;

namespace Messages.Infrastructure.Repository.Add
{
    [MessagePackObject]
    public class AddDefaultProjectInfo
    {
        [Key(0)]
        public string ProjectFolderPath { get; set; }
    }
}
