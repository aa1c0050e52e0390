/*
 * Stores scan settings as one row per settings id. The full object is serialized to JSON, and a
 * handful of its values are also kept in their own columns so queries can filter on them or update
 * them. Reading deserializes the JSON and then overwrites those values from the columns, so the
 * columns take precedence over whatever the JSON holds. ToDbConverter builds rows for insert,
 * while the Set extension writes the same data into an update statement and stamps the change time
 * on the server.
 */
using LinqToDB;
using LinqToDB.Linq;
using LinqToDB.Mapping;

using Messages.DataContracts;
using Messages.DataContracts.Enums;

using Repository.Common.Entities;

using System;
using System.Linq;

namespace Repository.Sql.DbModel
{
    [Table(Name = "SettingsEntity")]
    internal sealed class DbSettingsEntity
    {
        [PrimaryKey]
        public Guid Id
        {
            get;
            set;
        }

        [Column(DataType = DataType.BinaryJson)]
        public string JsonData { get; set; }

        [Column]
        public bool UseCustomYaraRules { get; set; }
        [Column]
        public bool UseSastRules { get; set; }

        /// <summary>
        /// Never written from this entity on insert or on an entity update; only the Set extension
        /// below assigns it, using the database's current UTC timestamp.
        /// </summary>
        [Column(SkipOnInsert = true, SkipOnUpdate = true)]
        public DateTime? ChangingDate { get; set; }

        [Column]
        public DateTime SourceChangingDate { get; set; }

        [Column]
        public ScanAppType ScanAppType { get; set; }

        [Column]
        public Guid? MailProfileId { get; set; }

        [Column]
        public bool SendEmailWithReportsAfterScan { get; set; }

        [Column]
        public ProgrammingLanguage ProgrammingLanguage { get; set; }

        public static void InitModel(EntityMappingBuilder<DbSettingsEntity> builder)
        {
        }

        public IScanSettings FromDbConverter()
        {
            return FromDbConverter(this);
        }

        public static IScanSettings FromDbConverter(DbSettingsEntity x)
        {
            // The JSON is always read back as the concrete ScanSettings, whichever IScanSettings
            // implementation was serialized.
            var scanSettings = EntitySerializerJson.Deserialize<ScanSettings>(x.JsonData);

            scanSettings.SendEmailWithReportsAfterScan = x.SendEmailWithReportsAfterScan;

            // The mail profile column is applied only when the JSON contained mail sender
            // parameters; otherwise the stored column value does not reach the result.
            if (scanSettings.ReportMailSenderParameters is not null)
            {
                scanSettings.ReportMailSenderParameters.MailProfileId = x.MailProfileId;
            }

            if (scanSettings.SourceSettings is not null)
            {
                scanSettings.SourceSettings.LastDateTimeUpdate = x.SourceChangingDate;
            }

            scanSettings.ProgrammingLanguage = x.ProgrammingLanguage;
            scanSettings.UseCustomYaraRules = x.UseCustomYaraRules;
            scanSettings.UseSastRules = x.UseSastRules;
            scanSettings.ScanAppType = x.ScanAppType;

            return scanSettings;
        }

        public static DbSettingsEntity ToDbConverter(IScanSettings x)
        {
            var result = new DbSettingsEntity
            {
                Id = x.Id,
                JsonData = EntitySerializerJson.Serialize(x),
            };

            // Implementations other than ScanSettings fill only Id and JsonData, so the remaining
            // columns keep their defaults, such as false, null and DateTime.MinValue.
            if (x is not ScanSettings scanSettings)
            {
                return result;
            }

            result.MailProfileId = scanSettings.ReportMailSenderParameters?.MailProfileId;
            result.SendEmailWithReportsAfterScan = scanSettings.SendEmailWithReportsAfterScan;
            result.ProgrammingLanguage = scanSettings.ProgrammingLanguage;
            result.ScanAppType = scanSettings.ScanAppType;
            result.UseSastRules = scanSettings.UseSastRules;
            result.UseCustomYaraRules = scanSettings.UseCustomYaraRules;
            // Settings without SourceSettings store DateTime.MinValue here, because this column is
            // not nullable.
            result.SourceChangingDate = scanSettings.SourceSettings?.LastDateTimeUpdate ?? DateTime.MinValue;

            return result;
        }
    }

    internal static class DbSettingsEntityExtensions
    {
        public static IUpdatable<DbSettingsEntity> Set(this IQueryable<DbSettingsEntity> source,
            IScanSettings from)
        {
            var updatable = source
                .Set(x => x.JsonData, EntitySerializerJson.Serialize(from))
                .Set(x => x.ChangingDate, () => LinqToDB.Sql.CurrentTimestampUtc);

            if (from is not ScanSettings scanSettings)
            {
                return updatable;
            }

            // SourceChangingDate is not among these assignments, so an update leaves its stored
            // value unchanged.
            updatable = updatable.Set(x => x.MailProfileId, scanSettings.ReportMailSenderParameters?.MailProfileId)
                                 .Set(x => x.SendEmailWithReportsAfterScan, scanSettings.SendEmailWithReportsAfterScan)
                                 .Set(x => x.ProgrammingLanguage, scanSettings.ProgrammingLanguage)
                                 .Set(x => x.ScanAppType, scanSettings.ScanAppType)
                                 .Set(x => x.UseSastRules, scanSettings.UseSastRules)
                                 .Set(x => x.UseCustomYaraRules, scanSettings.UseCustomYaraRules);

            return updatable;
        }
    }
}
