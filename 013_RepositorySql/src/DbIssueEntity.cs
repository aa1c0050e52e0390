/*
 * Persists scan issues of several subtypes in a single IssueEntity table. The complete object is
 * kept as JSON in Data, and the shared fields plus a set of subtype-specific details are also
 * written to plain columns that SQL can read without parsing Data. ToDbConverter flattens an
 * IssueBase by testing which subtype it is. FromDbConverter rebuilds the object from the JSON and
 * then overwrites the shared fields with the column values. Linked tickets live in a separate
 * table, are reached through an association, and are converted one row at a time.
 */
using AI.Mailing.Repository.Contracts.General.Entities;
using Repository.Sql.EntitySource;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Repository.Common.Entities;

using LinqToDB;
using LinqToDB.Mapping;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Repository.Sql
{
    namespace DbModel
    {
        [Table(Name = "IssueEntity")]
        internal sealed class DbIssueEntity
        {
            /// <summary>
            /// Holds the issue's InternalId, while the contract's string Id is stored in Hash.
            /// </summary>
            [PrimaryKey]
            public Guid Id { get; set; }

            [Column(DataType = DataType.BinaryJson)]
            public string Data { get; set; }

            [Column]
            public Guid ScanResultId { get; set; }

            [Column]
            public IssueType IssueType { get; set; }

            [Column]
            public IssueApprovalState ApprovalState { get; set; }

            [Column]
            public Guid? IsOldInScanResultId { get; set; }

            [Column]
            public Guid? IsNewInScanResultId { get; set; }

            [Column]
            public IssueLevel Level { get; set; }

            [Column]
            public long Counter { get; set; }

            [Column]
            public string Hash { get; set; }

            [Column]
            public bool? IsSecondOrder { get; set; }

            [Column]
            public ScanMode? ScanMode { get; set; }

            [Column]
            public bool IsFavorite { get; set; }

            [Column]
            public bool IsSuppressed { get; set; }

            [Column]
            public bool IsSuspected { get; set; }

            [Column]
            public string EntryPointFile { get; set; }

            [Column]
            public int? EntryPointLine { get; set; }

            [Column]
            public string SourceFile { get; set; }

            [Column]
            public int? SourceLine { get; set; }

            [Column]
            public string VulnerableValue { get; set; }

            [Column]
            public string BestPlaceToFixFile { get; set; }

            [Column]
            public int? BestPlaceToFixLine { get; set; }

            [Column]
            public string Function { get; set; }

            [Column]
            public string ComponentName { get; set; }

            [Column]
            public string ComponentVersion { get; set; }

            [Column]
            public string Source { get; set; }

            [Column]
            public string RuleName { get; set; }

            [Column]
            public string Type { get; set; }

            [Column]
            public string AdditionalConditions { get; set; }

            /// <summary>
            /// Joined on IssueId in the ticket-link table. FromDbConverter handles this list being
            /// null.
            /// </summary>
            [Association(ThisKey = nameof(Id), OtherKey = nameof(DbTicketLinkEntity.IssueId))]
            public List<DbTicketLinkEntity> LinkedTickets { get; set; }

            public static void InitModel(EntityMappingBuilder<DbIssueEntity> builder)
            {
            }

            public IssueBase FromDbConverter() => FromDbConverter(this);

            /// <summary>
            /// Data is deserialized first and the column values are copied over it afterwards, so
            /// when a column and the JSON disagree, the column wins. Only the shared fields below
            /// are copied back. Subtype columns such as RuleName, SourceFile or ComponentName are
            /// not read, so those values come from the JSON alone.
            /// </summary>
            public static IssueBase FromDbConverter(DbIssueEntity x)
            {
                var res = EntitySerializerJson.Deserialize<IssueBase>(x.Data);
                res.ScanResultId = x.ScanResultId;
                res.IssueType = x.IssueType;
                res.Level = x.Level;
                res.ApprovalState = x.ApprovalState;
                res.IsOldInScanResultId = x.IsOldInScanResultId;
                res.IsNewInScanResultId = x.IsNewInScanResultId;
                res.Counter = x.Counter;
                // Hash goes back into the contract's Id, reversing the swap that ToDbConverter
                // makes. The Id column itself is not assigned anywhere in this method.
                res.Id = x.Hash;
                // A null list stays null rather than becoming empty. Each loaded link is converted
                // with the ticket-link converter.
                res.LinkedTickets = x.LinkedTickets?.Select(DbTicketLinkEntity.FromDbConverter).ToList();
                res.IsFavorite = x.IsFavorite;
                res.IsSuppressed = x.IsSuppressed;
                res.IsSuspected = x.IsSuspected;
                return res;
            }

            /// <summary>
            /// Each as-cast yields null when the issue is not that subtype, and the
            /// null-conditional chains then leave the matching columns null. For example, RuleName
            /// is filled only for an IssueYaraMatch, and Source only for an IssueBlackBox.
            /// </summary>
            public static DbIssueEntity ToDbConverter(IssueBase x)
            {
                var vuln = x as IssueVulnerability;
                var fp = x as IssueFingerprint;

                return new DbIssueEntity
                {
                    Id = x.InternalId,
                    Hash = x.Id,
                    ScanResultId = x.ScanResultId,
                    IssueType = x.IssueType,
                    Level = x.Level,
                    ApprovalState = x.ApprovalState,
                    IsOldInScanResultId = x.IsOldInScanResultId,
                    IsNewInScanResultId = x.IsNewInScanResultId,
                    Counter = x.Counter,
                    Type = x.Type,
                    ComponentName = fp?.ComponentName,
                    ComponentVersion = fp?.ComponentVersion,
                    IsSecondOrder = vuln?.IsSecondOrder,
                    ScanMode = vuln?.ScanMode,
                    Function = vuln?.Function ?? (x as IssueConfiguration)?.Function,
                    EntryPointFile = vuln?.EntryPoint?.File ?? vuln?.TaintDataEntries?.FirstOrDefault()?.File,
                    EntryPointLine = vuln?.EntryPoint?.BeginLine ?? vuln?.TaintDataEntries?.FirstOrDefault()?.BeginLine,
                    BestPlaceToFixFile = vuln?.BestPlaceToFix?.Place?.File,
                    BestPlaceToFixLine = vuln?.BestPlaceToFix?.Place?.BeginLine,
                    VulnerableValue = (x as IssueStaticBase)?.VulnerableExpression?.Value,
                    SourceFile = (x as IssueStaticBase)?.VulnerableExpression?.File,
                    SourceLine = (x as IssueStaticBase)?.VulnerableExpression?.BeginLine,
                    Source = (x as IssueBlackBox)?.Source,
                    RuleName = (x as IssueYaraMatch)?.RuleName,
                    IsFavorite = x.IsFavorite,
                    IsSuppressed = x.IsSuppressed,
                    IsSuspected = x.IsSuspected,
                    Data = EntitySerializerJson.Serialize(x)
                };
            }

        }
    }
}
