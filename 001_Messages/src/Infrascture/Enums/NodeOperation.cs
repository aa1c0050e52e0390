namespace Messages.Infrascture.Enums
{
    /// <summary>
    /// Add is zero and so is the default operation.
    /// </summary>
    public enum NodeOperation : byte
    {
        Add,
        Unzip,
        Decompile,
        Remove
    }
}
