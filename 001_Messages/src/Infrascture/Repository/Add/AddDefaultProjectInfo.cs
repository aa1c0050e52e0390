/*
 * Mutable payload with the project folder path at key 0 and the IsScanByPlugin flag at key 1.
 */
using MessagePack;

namespace Messages.Infrascture.Repository.Add
{
    [MessagePackObject]
    public class AddDefaultProjectInfo
    {
        [Key(0)]
        public string ProjectFolderPath { get; set; }

        [Key(1)]
        public bool IsScanByPlugin { get; set; }
    }
}
