/*
 * Stores a scan result's progress in its own table, one row per scan result keyed by ScanResultId,
 * and converts rows to and from ScanProgress.
 */
namespace Repository.Sql.DbModel
{
  using System;
  using System.Linq.Expressions;

  using LinqToDB.Mapping;

  using Messages.DataContracts;
  using Messages.DataContracts.Enums;

  /// <summary>
  ///   Entity that stores Progress info
  ///   It's related to <see cref="DbScanResultEntity" /> as one to one relation
  /// </summary>
  [Table("ScanResultProgressEntity")]
  internal sealed class DbScanResultProgressEntity
  {
    /// <summary>
    /// Kept as an expression tree so that LINQ queries can project rows into ScanProgress inside
    /// the query; FromDbConverter compiles the same mapping for rows already in memory.
    /// </summary>
    public static readonly Expression<Func<DbScanResultProgressEntity, ScanProgress>> FromDbExpression =
      x => new ScanProgress(x.Stage, x.SubStage, x.Value);

    public static readonly Func<DbScanResultProgressEntity, ScanProgress> FromDbConverter = FromDbExpression.Compile();

    [PrimaryKey]
    public Guid ScanResultId { get; set; }

    [Column]
    public Stage Stage { get; set; }

    [Column]
    public string SubStage { get; set; }

    [Column]
    public int Value { get; set; }

    public static void InitModel(EntityMappingBuilder<DbScanResultProgressEntity> builder)
    {
    }

    /// <summary>
    /// ScanProgress carries no key, so the caller supplies the owning scan result id.
    /// </summary>
    public static DbScanResultProgressEntity ToDbConverter(ScanProgress x, Guid scanResultId)
    {
      return new DbScanResultProgressEntity
      {
        ScanResultId = scanResultId,
        Stage = x.Stage,
        Value = x.Value,
        SubStage = x.SubStage
      };
    }
  }
}
