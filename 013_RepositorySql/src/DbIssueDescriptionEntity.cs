/*
 * Stores issue descriptions as JSON keyed by Key and IssueType, and converts IssueDescriptionBase
 * to a row and back.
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
        [Table(Name = "IssueDescriptionEntity")]
        internal sealed class DbIssueDescriptionEntity
        {
            [Column]
            public string Id { get; set; }

            [Column]
            public IssueType IssueType { get; set; }

            [Column(DataType = DataType.BinaryJson)]
            public string JsonData { get; set; }

            public static void InitModel(EntityMappingBuilder<DbIssueDescriptionEntity> builder)
            {
                // The key covers Id and IssueType together, so one Id can have a separate row for
                // each issue type.
                builder.HasPrimaryKey(e => new { e.Id, Type = e.IssueType });
            }

            public static IssueDescriptionBase FromDbConverter(DbIssueDescriptionEntity x)
            {
                var res = EntitySerializerJson.Deserialize<IssueDescriptionBase>(x.JsonData);
                // The column value overwrites whatever IssueType the JSON carried, so the column
                // decides the type on read.
                res.IssueType = x.IssueType;
                return res;
            }

            /// <summary>
            /// The whole object, including Key and IssueType, is serialized into JsonData. Those
            /// two values are therefore stored both in their own columns and inside the JSON.
            /// </summary>
            public static DbIssueDescriptionEntity ToDbConverter(IssueDescriptionBase x) => new DbIssueDescriptionEntity
            {
                Id = x.Key,
                IssueType = x.IssueType,
                JsonData = EntitySerializerJson.Serialize(x)
            };
        }
    }
}
