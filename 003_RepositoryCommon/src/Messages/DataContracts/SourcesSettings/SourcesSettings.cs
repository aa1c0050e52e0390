namespace Messages.DataContracts.SourcesSettings;

/// <summary>
/// Where a project's or branch's sources come from, as IGlobalRepository stores it.
/// </summary>
public class SourcesSettings
{
}
