/*
 * Maps one row per project, keyed by the project's Guid, with its rules kept as nullable text;
 * there are no converters, and InitModel adds no mapping.
 */
using System;

namespace Repository.Sql.DbModel
{
    [global::LinqToDB.Mapping.Table(Name = "PoliciesRulesEntity")]
    internal sealed class DbPoliciesRulesEntity
    {
        [global::LinqToDB.Mapping.PrimaryKey]
        public Guid ProjectId { get; set; }

        [global::LinqToDB.Mapping.Column]
        public string? Rules { get; set; }

        public static void InitModel(global::LinqToDB.Mapping.EntityMappingBuilder<DbPoliciesRulesEntity> builder)
        {
        }
    }
}
