/*
 * Checks a project name in order: null or blank, then leading or trailing whitespace, then longer
 * than 255. The first check that fails decides the result. For example, " a" trims to length 1
 * against 2, so it is reported as having surrounding spaces.
 */
namespace Messages.DataContracts.Validation;

public static class ProjectValidator
{
    public const int MaxNameLength = 255;

    public static ProjectNameValidationResult ValidateName(string projectName)
    {
        var trimmed = projectName?.Trim();
        if (string.IsNullOrEmpty(trimmed))
        {
            return ProjectNameValidationResult.IsEmpty;
        }

        if (trimmed.Length != projectName.Length)
        {
            return ProjectNameValidationResult.SpacesAtBeginningAndEnding;
        }

        if (trimmed.Length > MaxNameLength)
        {
            return ProjectNameValidationResult.InvalidLength;
        }

        return ProjectNameValidationResult.Valid;
    }
}
