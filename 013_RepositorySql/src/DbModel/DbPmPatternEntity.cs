/*
 * Stores a PmPattern contract as a row that holds only a string key and the whole object as JSON
 * in a binary JSON column. ToDbConverter serializes the contract and copies its Key into Id.
 * FromDbConverter rebuilds the contract from Data alone, so every contract field, the key
 * included, round-trips through the JSON.
 */
using Repository.Common.Entities;

namespace Repository.Sql.DbModel
{
    [global::LinqToDB.Mapping.Table(Name = "PmPatternEntity")]
    internal sealed class DbPmPatternEntity
    {
        [global::LinqToDB.Mapping.PrimaryKey]
        public string Id { get; set; }

        [global::LinqToDB.Mapping.Column(DataType = global::LinqToDB.DataType.BinaryJson)]
        public string Data { get; set; }

        public static void InitModel(global::LinqToDB.Mapping.EntityMappingBuilder<DbPmPatternEntity> builder)
        {
        }

        public global::Messages.DataContracts.PmPattern FromDbConverter() => FromDbConverter(this);

        public static global::Messages.DataContracts.PmPattern FromDbConverter(DbPmPatternEntity x) =>
            EntitySerializerJson.Deserialize<global::Messages.DataContracts.PmPattern>(x.Data);

        public static DbPmPatternEntity ToDbConverter(global::Messages.DataContracts.PmPattern x) =>
            new()
            {
                Data = global::Repository.Common.Serialization.EntitySerializerJson.Serialize(x),
                Id = x.Key
            };
    }
}
