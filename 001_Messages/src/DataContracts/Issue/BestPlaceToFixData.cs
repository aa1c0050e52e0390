using MessagePack;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// The place in the code where the finding is best fixed.
    /// </summary>
    [MessagePackObject]
    public sealed class BestPlaceToFixData
    {
        [Key("place")]
        public TextSegment Place { get; set; }
    }
}
