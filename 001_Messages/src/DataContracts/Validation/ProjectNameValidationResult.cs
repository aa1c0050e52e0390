namespace Messages.DataContracts.Validation
{
    /// <summary>
    /// Valid is 0, so a default value reads as valid.
    /// </summary>
    public enum ProjectNameValidationResult : byte
    {
        Valid = 0,
        IsEmpty = 1,
        SpacesAtBeginningAndEnding = 2,
        InvalidLength = 3,

        /// <summary>
        /// The names the scan agent's revisions give the same results.
        /// </summary>
        Ok = Valid,
        Success = Valid,
        Empty = IsEmpty,
        TrimNeeded = SpacesAtBeginningAndEnding,
        SpacesAroundTheName = SpacesAtBeginningAndEnding,
        TooLong = InvalidLength,
        ExceedsLengthRestriction = InvalidLength,
    }
}
