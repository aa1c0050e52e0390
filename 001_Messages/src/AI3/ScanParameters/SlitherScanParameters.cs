namespace Messages.AI3.ScanParameters
{
    using MessagePack;

    /// <summary>
    /// The Slither scan parameters.
    /// </summary>
    [MessagePackObject]
    public class SlitherScanParameters : CoreParametersBase
    {
    }
}
