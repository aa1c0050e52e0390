/*
 * Stores an IssueDescriptionBase under a composite BsonDocument Id of its key and int-cast issue
 * type, with the object MessagePack-serialized into Data using Lz4Block compression.
 */
using LiteDB;
using MessagePack;
using Repository.Common.Entities;
using System;
using Messages.DataContracts;

namespace Repository.LiteDB.Entities
{
    public sealed class IssueDescriptionEntity : InternalEntity<BsonDocument, byte[]>
    {
        public IssueDescriptionBase ToObject()
        {
            return MessagePackSerializer.Deserialize<IssueDescriptionBase>(Data, MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block));
        }

        public static IssueDescriptionEntity FromObject(IssueDescriptionBase data)
        {
            return new IssueDescriptionEntity
            {
                Id = new BsonDocument
                {
                    ["key"] = data.Key,
                    ["type"] = (int)data.IssueType
                },
                Data = MessagePackSerializer.Serialize(data, MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block))
            };
        }

        /// <summary>
        /// Builds the same key and type document that FromObject assigns to Id, so a lookup by
        /// IssueTypeKey only finds a record while the field names and the int cast stay identical
        /// in both places.
        /// </summary>
        public static BsonDocument GetCompositeKey(IssueTypeKey key)
        {
            return new BsonDocument
            {
                ["key"] = key.Value,
                ["type"] = (int)key.Type
            };
        }
    }
}
