namespace Messages.AI3.ScanParameters
{
    using MessagePack;

    /// <summary>
    /// The pygrep scan parameters.
    /// </summary>
    [MessagePackObject]
    public sealed class PygrepScanParameters : CoreParametersBase
    {

    }
}
