/*
 * Byte-sized kind of a local source: none, a single file or a folder.
 */
namespace Messages.DataContracts.SourcesSettings.Enums
{
    public enum LocalSourceType : byte
    {
        None,
        File,
        Folder
    }
}
