/*
 * Persists scan-related files as a JSON document, keeping Id and ProjectId in their own columns.
 * Writing serializes the whole object. Reading deserializes it and then takes ProjectId from its
 * column.
 */
using LinqToDB.Mapping;

using Messages.DataContracts;

using Repository.Common.Entities;

namespace Repository.Sql.DbModel
{
    [Table(Name = "ScanRelatedFilesEntity")]
    internal sealed class DbScanRelatedFilesEntity
    {
        [PrimaryKey] public System.Guid Id { get; set; }
        [Column] public System.Guid ProjectId { get; set; }
        [Column(DataType = LinqToDB.DataType.BinaryJson)] public string Data { get; set; }

        public static void InitModel(EntityMappingBuilder<DbScanRelatedFilesEntity> builder)
        {
        }

        public ScanRelatedFiles FromDbConverter()
        {
            return FromDbConverter(this);
        }

        public static ScanRelatedFiles FromDbConverter(DbScanRelatedFilesEntity x)
        {
            var result = EntitySerializerJson.Deserialize<ScanRelatedFiles>(x.Data);
            // The column value replaces any ProjectId read from the JSON, so the column is what
            // counts.
            result.ProjectId = x.ProjectId;

            return result;
        }

        /// <summary>
        /// Id and ProjectId are copied out so rows can be keyed and filtered without parsing Data.
        /// </summary>
        public static DbScanRelatedFilesEntity ToDbConverter(ScanRelatedFiles x) => new()
        {
            Data = EntitySerializerJson.Serialize(x),
            Id = x.Id,
            ProjectId = x.ProjectId
        };
    }
}
