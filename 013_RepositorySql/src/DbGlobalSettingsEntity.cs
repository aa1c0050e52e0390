/*
 * Stores a GlobalSettings object as one JSON document keyed by a Guid, and converts it to and from
 * the row with the shared JSON serializer.
 */
using LinqToDB;
using LinqToDB.Mapping;
using System;
using AI.Mailing.Repository.Contracts.General.Entities;
using Repository.Common.Entities;
using Repository.Sql.EntitySource;

namespace Repository.Sql
{
    namespace DbModel
    {
        [Table(Name = "GlobalSettingsEntity")]
        internal sealed class DbGlobalSettingsEntity
        {
            [PrimaryKey]
            public Guid Id { get; set; }

            [Column(DataType = DataType.BinaryJson)]
            public string Data { get; set; }

            public static void InitModel(EntityMappingBuilder<DbGlobalSettingsEntity> builder)
            {
            }

            public Messages.AI2.GlobalSettings FromDbConverter() => FromDbConverter(this);

            /// <summary>
            /// Only Data is read here, so the returned Id is whatever the JSON holds. It matches
            /// the key column because ToDbConverter writes both from x.Id.
            /// </summary>
            public static Messages.AI2.GlobalSettings FromDbConverter(DbGlobalSettingsEntity x) => EntitySerializerJson.Deserialize<Messages.AI2.GlobalSettings>(x.Data);


            public static DbGlobalSettingsEntity ToDbConverter(Messages.AI2.GlobalSettings x) => new DbGlobalSettingsEntity
            {
                Data = EntitySerializerJson.Serialize(x),
                Id = x.Id
            };

        }
    }
}
