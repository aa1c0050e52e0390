/*
 * Converts objects to and from MessagePack bytes through a single static options field that both
 * Serialize and Deserialize read, so changing UseCompression affects every later call in the
 * process.
 */
using MessagePack;

namespace Repository.Common.Serialization;

public static class EntitySerializer
{
    private static MessagePackSerializerOptions _serializerOptions;
    private static bool _useCompression;

    static EntitySerializer()
    {
        UseCompression = false;
    }

    public static bool UseCompression
    {
        get => _useCompression;
        set
        {
            // The options are rebuilt only when the flag actually changes; true selects Lz4Block
            // compression on top of MessagePack's default options.
            if (_useCompression != value)
            {
                _useCompression = value;
                _serializerOptions = value
                    ? MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block)
                    : MessagePackSerializer.DefaultOptions;
            }
        }
    }

    public static byte[] Serialize<T>(T obj)
    {
        return MessagePackSerializer.Serialize(obj, _serializerOptions);
    }

    public static T Deserialize<T>(byte[] bytes)
    {
        return MessagePackSerializer.Deserialize<T>(bytes, _serializerOptions);
    }
}
