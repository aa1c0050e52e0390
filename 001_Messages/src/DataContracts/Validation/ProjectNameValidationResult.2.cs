/*
 * Outcomes of project-name validation; Valid is 0, so an unset result reads as Valid.
 */
namespace Messages.DataContracts.Validation
{
    public enum ProjectNameValidationResult : byte
    {
        Valid,
        IsEmpty,
        SpacesAtBeginningAndEnding,
        InvalidLength
    }
}
