/*
 * Maps one project change-history record to a table row and back to ProjectChangeHistoryRowEntity.
 * Scalar fields are copied one-to-one in both directions. Details, a string-keyed dictionary of
 * ChangeHistoryDetailEntity, is turned into JSON text on the way in and parsed back on the way
 * out.
 */
using System;
using System.Collections.Generic;

using AI.Enterprise.Contracts;
using Repository.Common.Entities;

namespace Repository.Sql.DbModel
{
    [global::LinqToDB.Mapping.Table(Name = "ProjectChangeHistoryEntity")]
    internal sealed class DbProjectChangeHistoryEntity
    {
        /// <summary>
        /// Identity marks Id as generated by the database, so LinqToDB leaves it out of plain
        /// inserts; the Id copied by ToDbConverter only matters for rows that already exist.
        /// </summary>
        [global::LinqToDB.Mapping.PrimaryKey]
        [global::LinqToDB.Mapping.Identity]
        public long Id { get; set; }

        [global::LinqToDB.Mapping.Column]
        public ChangeObjectType ChangeObjectType { get; set; }

        [global::LinqToDB.Mapping.Column]
        public Guid? UserId { get; set; }

        [global::LinqToDB.Mapping.Column]
        public Guid? AccessTokenId { get; set; }

        [global::LinqToDB.Mapping.Column]
        public bool InitiatorIsSystem { get; set; }

        /// <summary>
        /// Excluded from inserts and updates, so the ChangedDateTime set in ToDbConverter is never
        /// written; the column's value is only read back through FromDbConverter.
        /// </summary>
        [global::LinqToDB.Mapping.Column(SkipOnInsert = true, SkipOnUpdate = true)]
        public System.DateTime ChangedDateTime { get; set; }

        [global::LinqToDB.Mapping.Column]
        public string? RelatedEntityId { get; set; }

        [global::LinqToDB.Mapping.Column]
        public string? Comment { get; set; }

        [global::LinqToDB.Mapping.Column(DataType = global::LinqToDB.DataType.BinaryJson)]
        public string? Details { get; set; }

        /// <summary>
        /// Nullable, so a history record need not belong to a project.
        /// </summary>
        [global::LinqToDB.Mapping.Column]
        public global::System.Guid? ProjectId { get; set; }

        public static void InitModel(global::LinqToDB.Mapping.EntityMappingBuilder<DbProjectChangeHistoryEntity> builder)
        {
        }

        public ProjectChangeHistoryRowEntity FromDbConverter() => FromDbConverter(this);

        public static ProjectChangeHistoryRowEntity FromDbConverter(DbProjectChangeHistoryEntity x) => new()
        {
            Id = x.Id,
            Comment = x.Comment,
            UserId = x.UserId,
            ProjectId = x.ProjectId,
            AccessTokenId = x.AccessTokenId,
            ChangedDateTime = x.ChangedDateTime,
            ChangeObjectType = x.ChangeObjectType,
            InitiatorIsSystem = x.InitiatorIsSystem,
            RelatedEntityId = x.RelatedEntityId,
            Details = x.Details == null
                        ? null
                        : EntitySerializerJson.Deserialize<Dictionary<string, ChangeHistoryDetailEntity>>(x.Details)
        };

        public static DbProjectChangeHistoryEntity ToDbConverter(ProjectChangeHistoryRowEntity x) => new()
        {
            Id = x.Id,
            Comment = x.Comment,
            UserId = x.UserId,
            ProjectId = x.ProjectId,
            AccessTokenId = x.AccessTokenId,
            ChangedDateTime = x.ChangedDateTime,
            ChangeObjectType = x.ChangeObjectType,
            InitiatorIsSystem = x.InitiatorIsSystem,
            RelatedEntityId = x.RelatedEntityId,
            Details = x.Details == null
                        ? null
                        : EntitySerializerJson.Serialize(x.Details)
        };
    }
}
