/*
 * Stores issue metadata as JSON keyed by Key and IssueType, and converts IssueBaseMetadata to a
 * row and back.
 */
using LinqToDB;
using LinqToDB.Mapping;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Repository.Common.Entities;
using Repository.Sql.EntitySource;

namespace Repository.Sql
{
    namespace DbModel
    {
        [Table(Name = "IssueMetadataEntity")]
        internal sealed class DbIssueMetadataEntity
        {
            /// <summary>
            /// Limited to 256 characters. ToDbConverter fills it from the metadata Key, so a key
            /// longer than that does not fit the column.
            /// </summary>
            [Column(Length = 256)]
            public string Id { get; set; }

            [Column]
            public IssueType IssueType { get; set; }

            [Column(DataType = DataType.BinaryJson)]
            public string JsonData { get; set; }

            public static void InitModel(EntityMappingBuilder<DbIssueMetadataEntity> builder)
            {
                // There is one row for each Id and IssueType pair, so the same key can exist once
                // for every issue type.
                builder.HasPrimaryKey(e => new { e.Id, Type = e.IssueType });
            }

            public static IssueBaseMetadata FromDbConverter(DbIssueMetadataEntity x)
            {
                var res = EntitySerializerJson.Deserialize<IssueBaseMetadata>(x.JsonData);
                // The IssueType column replaces the deserialized value, so on read the column
                // takes precedence over the copy in the JSON.
                res.IssueType = x.IssueType;
                return res;
            }

            public static DbIssueMetadataEntity ToDbConverter(IssueBaseMetadata x) => new DbIssueMetadataEntity
            {
                Id = x.Key,
                IssueType = x.IssueType,
                JsonData = EntitySerializerJson.Serialize(x)
            };
        }
    }
}
