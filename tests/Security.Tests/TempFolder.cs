namespace Security.Tests;

/// <summary>
/// A folder under the system temp path, deleted with its contents on Dispose.
/// </summary>
public sealed class TempFolder : IDisposable
{
    public TempFolder()
    {
        Path = SystemPath.CreateRandomTempDirectory();
    }

    public SystemPath Path { get; }

    public SystemPath File(string relativePath, string text = "x")
    {
        var file = Path.Append(relativePath);
        file.GetDirectoryPath().CreateDirectoryIfNotExists();
        file.WriteAllText(text);
        return file;
    }

    public void Dispose() => Path.TryDelete();
}
