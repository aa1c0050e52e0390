/*
 * Maps a project row to the Project contract and back, and adds an IsTemp flag and a Settings
 * association that the contract does not carry.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Repository.Sql.DbModel
{
    [global::LinqToDB.Mapping.Table(Name = "ProjectEntity")]
    internal sealed class DbProjectEntity
    {
        /// <summary>
        /// Kept as an expression tree so LinqToDB can translate it into a SQL projection inside
        /// queries; CreationDate goes to the constructor and is also assigned again.
        /// </summary>
        public static readonly Expression<Func<DbProjectEntity, global::Messages.DataContracts.Project>> FromDbExpression =
            x => new global::Messages.DataContracts.Project(x.Id, x.CreationDate, x.SettingsId)
            {
                Name = x.Name,
                CreationDate = x.CreationDate,
                FilePatterns = x.FilePatterns,
                LastScanDate = x.LastScanDate
            };

        /// <summary>
        /// Compiled once from the same expression for rows already in memory, so both read paths
        /// stay identical.
        /// </summary>
        public static readonly Func<DbProjectEntity, global::Messages.DataContracts.Project> FromDbConverter = FromDbExpression.Compile();

        [global::LinqToDB.Mapping.PrimaryKey]
        public global::System.Guid Id { get; set; }

        [global::LinqToDB.Mapping.Column]
        public string? Name { get; set; }

        [global::LinqToDB.Mapping.Column]
        public global::System.Guid SettingsId { get; set; }


        /// <summary>
        /// Skipped on insert and update, so the CreationDate copied by ToDbConverter is never
        /// written.
        /// </summary>
        [global::LinqToDB.Mapping.Column(SkipOnInsert = true, SkipOnUpdate = true)]
        public global::System.DateTime CreationDate { get; set; }

        [global::LinqToDB.Mapping.Column]
        public string[]? FilePatterns { get; set; }

        [global::LinqToDB.Mapping.Column]
        public global::System.DateTime LastScanDate { get; set; }

        [global::LinqToDB.Mapping.Column]
        public bool IsTemp { get; set; }

        /// <summary>
        /// Joins to DbSettingsEntity where this row's SettingsId equals that entity's Id.
        /// </summary>
        [global::LinqToDB.Mapping.Association(ThisKey = "SettingsId", OtherKey = "Id")]
        public DbSettingsEntity Settings { get; set; }

        public static void InitModel(global::LinqToDB.Mapping.EntityMappingBuilder<DbProjectEntity> builder)
        {
        }


        /// <summary>
        /// IsTemp comes only from the caller, because Project has no such field; FilePatterns is
        /// copied into a new array, and null stays null.
        /// </summary>
        public static DbProjectEntity ToDbConverter(global::Messages.DataContracts.Project x, bool isTemp) => new()
        {
            Id = x.Id,
            Name = x.Name,
            CreationDate = x.CreationDate,
            FilePatterns = x.FilePatterns?.ToArray(),
            IsTemp = isTemp,
            SettingsId = x.SettingsId,
            LastScanDate = x.LastScanDate
        };
    }
}
