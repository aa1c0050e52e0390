/*
 * Maps a scan result to the ScanResultEntity table through LinqToDB. The whole ScanResult is kept
 * as JSON in Data, and selected fields are also copied into their own columns. ToDbConverter
 * serializes the object and fills those columns, plus a scan chain id that the caller supplies.
 * FromDbConverter deserializes Data, then takes those fields from the columns. Progress and
 * Statistic come from separate tables joined on the scan result id.
 */
namespace Repository.Sql.DbModel
{
  using System;

  using LinqToDB;
  using LinqToDB.Mapping;

  using Messages;
  using Messages.DataContracts;

  [Table("ScanResultEntity")]
  internal sealed class DbScanResultEntity
  {
    [PrimaryKey]
    public Guid Id { get; set; }

    [Column]
    public Guid ProjectId { get; set; }

    [Column]
    public int Version { get; set; }

    /// <summary>
    /// Inserts and updates through this mapping never write this column, so the ScanDate set by
    /// ToDbConverter does not reach the table, and reads return whatever the database holds.
    /// </summary>
    [Column(SkipOnInsert = true, SkipOnUpdate = true)]
    public DateTime ScanDate { get; set; }

    [Column]
    public Guid SettingsId { get; set; }

    [Column]
    public bool IsRunFromQueue { get; set; }

    [Column]
    public Guid? PreviousScanResultId { get; set; }

    [Column]
    public Guid ScanChainId { get; set; }

    [Column(DataType = DataType.BinaryJson)]
    public string Data { get; set; }

    [Association(ThisKey = nameof(Id), OtherKey = nameof(DbScanResultProgressEntity.ScanResultId))]
    public DbScanResultProgressEntity Progress { get; set; }

    [Association(ThisKey = nameof(Id), OtherKey = nameof(DbScanResultStatisticEntity.ScanResultId))]
    public DbScanResultStatisticEntity Statistic { get; set; }

    [Association(ThisKey = nameof(ProjectId), OtherKey = nameof(DbProjectEntity.Id))]
    public DbProjectEntity Project { get; set; }

    public static void InitModel(EntityMappingBuilder<DbScanResultEntity> builder)
    {
    }

    public ScanResult FromDbConverter()
    {
      return FromDbConverter(this);
    }

    public static ScanResult FromDbConverter(DbScanResultEntity x)
    {
      var scanResult = Repository.Common.Serialization.EntitySerializerJson.Deserialize<ScanResult>(x.Data);
      // Column values overwrite the deserialized ones, so a column changed without rewriting Data
      // still shows up on read.
      scanResult.IsRunFromQueue = x.IsRunFromQueue;
      scanResult.ScanDate = x.ScanDate;
      scanResult.SettingsId = x.SettingsId;
      scanResult.PreviousScanResultId = x.PreviousScanResultId;
      scanResult.Version = x.Version;
      // When the Progress association was not loaded, the Progress from the JSON is kept;
      // Statistic below is instead reset to null.
      if (x.Progress != null)
      {
        scanResult.Progress = DbScanResultProgressEntity.FromDbConverter(x.Progress);
      }
      scanResult.Statistic = x.Statistic != null ? DbScanResultStatisticEntity.FromDbConverter(x.Statistic) : null;
      return scanResult;
    }

    public static DbScanResultEntity ToDbConverter(ScanResult x, Guid scanChainId)
    {
      return new DbScanResultEntity
      {
        Data = Repository.Common.Serialization.EntitySerializerJson.Serialize(x),
        Id = x.Id,
        ProjectId = x.ProjectId,
        IsRunFromQueue = x.IsRunFromQueue,
        ScanDate = x.ScanDate,
        SettingsId = x.SettingsId,
        PreviousScanResultId = x.PreviousScanResultId,
        Version = x.Version,
        ScanChainId = scanChainId
      };
    }
  }
}
