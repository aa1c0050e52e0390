/*
 * Holds four CVSS strings, Base, BaseScore, Temp and TempScore. All are settable and are also
 * filled through the MessagePack serialization constructor under matching lowercase keys.
 */
using MessagePack;

namespace Messages.DataContracts.Description.Common;

[MessagePackObject]
public class CvssData
{
    [SerializationConstructor]
    public CvssData(string @base, string baseScore, string temp, string tempScore)
    {
        Base = @base;
        BaseScore = baseScore;
        Temp = temp;
        TempScore = tempScore;
    }

    [Key("base")]
    public string Base { get; set; }

    [Key("baseScore")]
    public string BaseScore { get; set; }

    [Key("temp")]
    public string Temp { get; set; }

    [Key("tempScore")]
    public string TempScore { get; set; }
}
