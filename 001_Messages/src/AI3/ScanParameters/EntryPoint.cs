/*
 * MessagePack DTO with a function name and two integer argument fields, written under integer keys
 * 0–2.
 */
using MessagePack;

namespace Messages.AI3.ScanParameters
{
    [MessagePackObject]
    public sealed class EntryPoint
    {
        [Key(0)]
        public string FunctionName { get; set; }

        [Key(1)]
        public int ArgsNum { get; set; }

        [Key(2)]
        public int ArgsLen { get; set; }
    }
}
