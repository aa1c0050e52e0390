/*
 * Byte-sized result of checking a project name; only 0 means the name is valid.
 */
namespace Messages.DataContracts.Validation
{
    public enum ProjectNameValidationResult : byte
    {
        Valid = 0,
        IsEmpty = 1,
        SpacesAtBeginningAndEnding = 2,
        InvalidLength = 3,
    }
}
