/*
 * Byte-sized origin of scan sources: empty, local, or source control; ICommonSettings stores it.
 */
namespace Messages.DataContracts.VFS.Enums
{
    public enum SourceType : byte
    {
        Empty,
        Local,
        SourceControl
    }
}
