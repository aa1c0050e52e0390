/*
 * Wraps a body of any type with an error string, serialized under the keys "body" and "error".
 */
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(false)]
    public class ResultMessage<T>
    {
        [Key("body")] 
        public T Body { get; set; }
        
        [Key("error")] 
        public string Error { get; set; }
    }
}
