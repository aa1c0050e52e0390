/*
 * Stores each scan error as JSON in a BinaryJson column. The concrete error type's key goes in
 * `ErrorType`. Reading uses that key to pick the type to deserialize into.
 */
using LinqToDB.Mapping;

using Messages.DataContracts;

using Repository.Common.Entities;

namespace Repository.Sql.DbModel
{
    [Table(Name = "ScanErrorEntity")]
    internal sealed class DbScanErrorEntity
    {
        [PrimaryKey] public System.Guid Id { get; set; }
        [Column] public System.Guid ScanResultId { get; set; }
        [Column] public string ErrorType { get; set; }
        [Column(DataType =  LinqToDB.DataType.BinaryJson)] public string Data { get; set; }

        public static void InitModel(EntityMappingBuilder<DbScanErrorEntity> builder)
        {
        }

        /// <summary>
        /// Instance shortcut for the static converter below.
        /// </summary>
        public ScanError FromDbConverter()
        {
            return FromDbConverter(this);
        }

        public static ScanError FromDbConverter(DbScanErrorEntity x)
            => EntitySerializerJson.Deserialize(ScanError.SealedHeirs[x.ErrorType], x.Data) as ScanError;

        public static DbScanErrorEntity ToDbConverter(ScanError x) => new()
        {
            Id = x.Id,
            ScanResultId = x.ScanResultId,
            ErrorType = x.ErrorType,
            Data = EntitySerializerJson.Serialize(x)
        };
    }
}
