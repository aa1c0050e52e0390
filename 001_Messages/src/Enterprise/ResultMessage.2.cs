/*
 * A generic MessagePack envelope holding a body of type T and an error string.
 */
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class ResultMessage<T>
    {
        [Key("body")]
        public T Body { get; set; }

        [Key("error")]
        public string Error { get; set; }

    }
}
