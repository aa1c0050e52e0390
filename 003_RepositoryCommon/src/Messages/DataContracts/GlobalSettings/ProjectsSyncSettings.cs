namespace Messages.DataContracts.GlobalSettings;

/// <summary>
/// The global settings of project synchronisation, as IGlobalSettingsRepositoryAsync stores them.
/// </summary>
public class ProjectsSyncSettings
{
}
