namespace Messages.DataContracts;

/// <summary>
/// A version of the stored data format (the migration wrappers name it).
/// </summary>
public sealed class Version
{
}
