using MessagePack;

namespace AI.Domain.Logging
{
    /// <summary>
    /// A log target the messages pass along unread; its settings belong to the logging service.
    /// </summary>
    [MessagePackObject]
    public class SyslogTarget
    {
    }
}
