/*
 * Stores an IssueBaseMetadata under a composite BsonDocument Id of its key and int-cast issue
 * type, with the object MessagePack-serialized into Data using Lz4Block compression.
 */
using LiteDB;
using MessagePack;
using Messages.DataContracts;
using Repository.Common.Entities;
using System;

namespace Repository.LiteDB.Entities
{
    public sealed class IssueMetadataEntity : InternalEntity<BsonDocument, byte[]>
    {
        public IssueBaseMetadata ToObject()
        {
            return MessagePackSerializer.Deserialize<IssueBaseMetadata>(Data, MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block));
        }

        public static IssueMetadataEntity FromObject(IssueBaseMetadata data)
        {
            return new IssueMetadataEntity
            {
                Id = new BsonDocument
                {
                    ["key"] = data.Key,
                    ["type"] = (int)data.IssueType
                },
                Data = MessagePackSerializer.Serialize(data, MessagePackSerializerOptions.Standard.WithCompression(MessagePackCompression.Lz4Block))
            };
        }

        /// <summary>
        /// Produces the same key and type document that FromObject assigns to Id, so records can be
        /// looked up by IssueTypeKey; the field names and int cast must match those in FromObject.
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
