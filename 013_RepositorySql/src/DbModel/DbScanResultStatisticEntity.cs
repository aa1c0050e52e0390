/*
 * Maps one row of per-scan-result statistics between the ScanResultStatisticEntity table and the
 * ScanResultStatistic contract. Reading goes through FromDbExpression, which LinqToDB can
 * translate into a SQL projection, or through its compiled delegate for rows already in memory.
 * Writing goes through ToDbConverter, which takes the owning scan result's id as a separate
 * argument. Both directions copy the same fields one to one, so a column added on one side must be
 * added to both mappings.
 */
using LinqToDB.Mapping;

using Messages.DataContracts;

using System;
using System.Linq.Expressions;

namespace Repository.Sql.DbModel
{
    [Table(Name = "ScanResultStatisticEntity")]
    internal sealed class DbScanResultStatisticEntity
    {
        /// <summary>
        /// Kept as an expression tree rather than a plain delegate so it can sit inside a LINQ
        /// query and become a list of selected columns; ScanResultId is not projected into the
        /// contract.
        /// </summary>
        public static readonly Expression<Func<DbScanResultStatisticEntity, ScanResultStatistic>> FromDbExpression =
            x => new ScanResultStatistic
            {
                State = x.State,
                PolicyState = x.PolicyState,
                ScanDuration = x.ScanDuration,

                PotentialVulnerabilityCount = x.PotentialVulnerabilityCount,

                ScannedFileCount = x.ScannedFileCount,
                ScannedUrlCount = x.ScannedUrlCount,

                TotalFileCount = x.TotalFileCount,
                TotalUrlCount = x.TotalUrlCount,

                TotalVulnerabilityCount = x.TotalVulnerabilityCount,
                TotalStaticVulnerabilityCount = x.TotalStaticVulnerabilityCount,
                TotalBlackBoxVulnerabilityCount = x.TotalBlackBoxVulnerabilityCount,

                HighLevelVulnerabilityCount = x.HighLevelVulnerabilityCount,
                MediumLevelVulnerabilityCount = x.MediumLevelVulnerabilityCount,
                LowLevelVulnerabilityCount = x.LowLevelVulnerabilityCount
            };

        /// <summary>
        /// Compiled once during type initialization from FromDbExpression, so in-memory conversion
        /// and the SQL projection always use the same field mapping.
        /// </summary>
        public static readonly Func<DbScanResultStatisticEntity, ScanResultStatistic> FromDbConverter = FromDbExpression.Compile();


        /// <summary>
        /// The scan result id is the entire primary key, so statistics rows are identified by their
        /// scan result alone.
        /// </summary>
        [PrimaryKey]
        public Guid ScanResultId
        {
            get;
            set;
        }

        [Column] public ScanResultState State { get; set; }

        [Column] public PolicyState PolicyState { get; set; }

        [Column] public TimeSpan ScanDuration { get; set; }

        [Column] public int HighLevelVulnerabilityCount { get; set; }

        [Column] public int MediumLevelVulnerabilityCount { get; set; }

        [Column] public int LowLevelVulnerabilityCount { get; set; }

        [Column] public int PotentialVulnerabilityCount { get; set; }

        [Column] public int TotalBlackBoxVulnerabilityCount { get; set; }
        [Column] public int TotalStaticVulnerabilityCount { get; set; }

        [Column] public int TotalVulnerabilityCount { get; set; }

        [Column] public int TotalFileCount { get; set; }
        [Column] public int TotalUrlCount { get; set; }

        [Column] public int ScannedUrlCount { get; set; }
        [Column] public int ScannedFileCount { get; set; }


        public static void InitModel(EntityMappingBuilder<DbScanResultStatisticEntity> builder)
        {
        }

        /// <summary>
        /// scanResultId supplies the key, which is not read from x; every other column is copied
        /// straight from x, and no totals are recomputed or cross-checked.
        /// </summary>
        public static DbScanResultStatisticEntity ToDbConverter(ScanResultStatistic x, Guid scanResultId)
        {
            return new DbScanResultStatisticEntity
            {
                ScanResultId = scanResultId,
                State = x.State,
                PolicyState = x.PolicyState,
                ScanDuration = x.ScanDuration,

                PotentialVulnerabilityCount = x.PotentialVulnerabilityCount,

                ScannedFileCount = x.ScannedFileCount,
                ScannedUrlCount = x.ScannedUrlCount,

                TotalFileCount = x.TotalFileCount,
                TotalUrlCount = x.TotalUrlCount,

                TotalVulnerabilityCount = x.TotalVulnerabilityCount,
                TotalStaticVulnerabilityCount = x.TotalStaticVulnerabilityCount,
                TotalBlackBoxVulnerabilityCount = x.TotalBlackBoxVulnerabilityCount,

                HighLevelVulnerabilityCount = x.HighLevelVulnerabilityCount,
                MediumLevelVulnerabilityCount = x.MediumLevelVulnerabilityCount,
                LowLevelVulnerabilityCount = x.LowLevelVulnerabilityCount
            };
        }
    }
}
