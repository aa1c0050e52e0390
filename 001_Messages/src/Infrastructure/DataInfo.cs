/*
 * Immutable MessagePack envelope pairing a Guid id (key 0) with a payload of any type (key 1).
 */
using System;
namespace Messages.Infrastructure;
[MessagePack.MessagePackObject]
public sealed class DataInfo<T>
{
    [MessagePack.SerializationConstructor]
    public DataInfo(Guid id, T data)
    {
        Id = id;
        Data = data;
    }

    [MessagePack.Key(0)] public Guid Id { get; }
    [MessagePack.Key(1)] public T Data { get; }
}
