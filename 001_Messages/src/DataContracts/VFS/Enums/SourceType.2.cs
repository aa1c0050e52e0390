/*
 * Byte-backed kinds of scan source; Empty is 0, so it is the default value.
 */
namespace Messages.DataContracts.VFS.Enums
{
    public enum SourceType : byte
    {
        Empty,
        File,
        Folder,
        SourceControl
    }
}
