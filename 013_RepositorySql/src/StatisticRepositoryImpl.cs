/*
 * Stores per-scan issue statistics and turns them into vulnerability reports. Each row holds a
 * count for one combination of scan result, issue class, type, level, approval state and
 * suppression flag. Batch writes run inside a single transaction. Reads filter and group those
 * rows in SQL through linq2db. Two private queries are shared: one drops suppressed and Discard
 * rows, the other folds what remains into one per-level count row per scan. The project, time and
 * state reports build on these queries, then set a threat level in memory from the highest level
 * whose count is above zero.
 */
using AI.Enterprise.Contracts.Entities;
using LinqToDB;
using Microsoft.Extensions.Logging;
using Repository.Common.Entities;
using Repository.Sql.DbModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Repository.Sql
{
  /// <summary>
  /// Each method either opens a context from CreateContext and disposes it with await using, or
  /// passes a query lambda to UsingContextAsync.
  /// </summary>
  internal sealed class StatisticRepositoryImpl : RepositoryImpl
  {
    /// <summary>
    /// Kept so that GetVulnTimeDistribAsync can pass it to the VulnerabilityStatisticCalculator it
    /// creates.
    /// </summary>
    private readonly ILogger _logger;

    public StatisticRepositoryImpl(
      ILogger logger,
      DbContextFactory contextFactory) : base(logger, contextFactory)
    {
      _logger = logger;
    }

    /// <summary>
    /// Inserts the rows one by one, a round trip each, inside one transaction, so a failed or
    /// cancelled insert leaves CommitAsync unreached. The transaction is then disposed without
    /// commit. An empty collection commits an empty transaction.
    /// </summary>
    public async Task AddIssueStatisticsAsync(
      IReadOnlyCollection<Messages.DataContracts.Issue.IssueStatistic> statistics,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      await using Context context = CreateContext();
      await using var transaction = await context.BeginTransactionAsync(cancellationToken);
      foreach (var it in statistics)
      {
        await context.InsertAsync(DbIssueStatisticEntity.ToDbConverter(it), token: cancellationToken);
      }
      await transaction.CommitAsync(cancellationToken);
    }

    /// <summary>
    /// All six key parts must match exactly, with type compared as a string. FirstOrDefaultAsync
    /// returns null when no row matches.
    /// </summary>
    public Task<Messages.DataContracts.Issue.IssueStatistic> GetIssueStatisticAsync(
      Guid scanResultId,
      Messages.DataContracts.Enums.IssueType issueType,
      string type,
      AI.Domain.Issue.IssueLevel level,
      Messages.DataContracts.Enums.IssueApprovalState state,
      bool isSuppressed,
      CancellationToken cancellationToken = default(CancellationToken)) => UsingContextAsync(
      context => Queries.ByScanResultId(context.IssueStatistics, scanResultId)
        .Where(x => x.Class == issueType)
        .Where(x => x.Type == type)
        .Where(x => x.Level == level)
        .Where(x => x.State == state)
        .Where(x => x.IsSuppressed == isSuppressed)
        .Fetch()
        .FirstOrDefaultAsync(cancellationToken));

    /// <summary>
    /// linq2db UpdateAsync finds each row by the primary key of the mapped entity, and the
    /// affected-row count it returns is not checked here. A statistic with no stored row therefore
    /// changes nothing and raises no error.
    /// </summary>
    public async Task UpdateIssueStatisticsAsync(
      IReadOnlyCollection<Messages.DataContracts.Issue.IssueStatistic> statistics,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      await using Context context = CreateContext();
      await using var transaction = await context.BeginTransactionAsync(cancellationToken);
      foreach (var it in statistics)
      {
        await context.UpdateAsync(DbIssueStatisticEntity.ToDbConverter(it), token: cancellationToken);
      }
      await transaction.CommitAsync(cancellationToken);
    }

    /// <summary>
    /// A null filter means no restriction on that property. rejected == true keeps only Discard
    /// issues, and false keeps all other states.
    /// </summary>
    public Task<IReadOnlyCollection<Messages.DataContracts.Issue.IssueStatisticByLevel>> GetIssueStatisticsByLevelAsync(
      IReadOnlyCollection<Guid> scanResultIds,
      bool? rejected,
      bool? isSuppressed,
      CancellationToken cancellationToken = default(CancellationToken)) => UsingContextAsync(
      context => context.IssueStatistics
        .Where(x => scanResultIds.Contains(x.ScanResultId))
        .Where(rejected == true, x => x.State == Messages.DataContracts.Enums.IssueApprovalState.Discard)
        .Where(rejected == false, x => x.State != Messages.DataContracts.Enums.IssueApprovalState.Discard)
        .Where(isSuppressed != null, x => x.IsSuppressed == isSuppressed)
        .GroupBy(
          x => new {x.ScanResultId, x.Level},
          x => x.Count,
          (key, counts) => new Messages.DataContracts.Issue.IssueStatisticByLevel(
            key.ScanResultId,
            key.Level,
            (long) counts.Sum()))
        .ToReadOnlyCollectionAsync(cancellationToken));

    /// <summary>
    /// Sets which rows count as actual vulnerabilities: suppressed rows and Discard rows are left
    /// out. IssueVulnCountsQuery and GetVulnTimeDistribAsync both start from it, so every report
    /// uses the same filter.
    /// </summary>
    private static System.Linq.IQueryable<DbIssueStatisticEntity> ActualIssueStatisticsQuery(Context context) =>
      context.IssueStatistics
        .Where(x => !x.IsSuppressed)
        .Where(
          x => x.State != Messages.DataContracts.Enums.IssueApprovalState.Discard);

    /// <summary>
    /// Pivots the filtered rows into one row per scan result. Each level sum adds a row's Count
    /// only when its level matches, otherwise 0. For example, rows (High,3), (High,2) and (Low,4)
    /// give Potential 0, Low 4, Medium 0, High 5 and Total 9. A scan with no rows left after
    /// filtering gets no row here.
    /// </summary>
    private System.Linq.IQueryable<IssueVulnCounts> IssueVulnCountsQuery(Context context) =>
      ActualIssueStatisticsQuery(context)
          .GroupBy(
            x => x.ScanResultId,
            x => new { x.Level, x.Count },
            (id, items) => new IssueVulnCounts(
              id,
              // count all potential
              items.Sum(x => x.Level == AI.Domain.Issue.IssueLevel.Potential ? x.Count : 0),
              // count all low
              items.Sum(x => x.Level == AI.Domain.Issue.IssueLevel.Low ? x.Count : 0),
              // count all medium
              items.Sum(x => x.Level == AI.Domain.Issue.IssueLevel.Medium ? x.Count : 0),
              // count all high
              items.Sum(x => x.Level == AI.Domain.Issue.IssueLevel.High ? x.Count : 0),
              // count all vulnerabilities
              items.Sum(x => x.Count)));

    /// <summary>
    /// Builds one summary per requested project with two scans: its newest scan and the scan named
    /// by that scan's PreviousScanResultId. Each scan carries its progress, file and URL statistics
    /// and vulnerability counts.
    /// </summary>
    public async Task<IReadOnlyCollection<TopVulnerabilityProjectsEntity>> GetScanResultsProjectsAsync(
      IReadOnlyCollection<Guid> ids,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      await using var context = CreateContext();
      // A CTE named "stat" pairs every scan result with its count row, and the big query below
      // joins it twice. The left join keeps scans with no counted issues, and for those VulnCounts
      // is unmatched.
      var stats = context.ScanResults.WithStatisticAndProgress()
        .LeftJoin(
          IssueVulnCountsQuery(context),
          (x, y) => x.Id == y.ScanResultId,
          (x, y) => new
          {
            ScanResult = x,
            VulnCounts = y
          })
        .AsCte("stat");
      // Groups scans by project and picks the newest by ScanDate. The previous scan is taken from
      // the newest scan's PreviousScanResultId link, not from the second-newest scan by date.
      var scanIds = context.ScanResults
        .GroupBy(
          x => x.ProjectId,
          x => new { x.Id, x.PreviousScanResultId, x.ScanDate },
          (projectId, items) => new
          {
            ProjectId = projectId,
            LastScanResultId = items.OrderByDescending(x => x.ScanDate).First().Id,
            PrevScanResultId = items.OrderByDescending(x => x.ScanDate).First().PreviousScanResultId
          });
      // Left joins keep every project from ByIds(ids), even one without scans, so its Last and
      // Prev fields come from unmatched rows. The second join to stats follows PrevScanResultId,
      // so the Prev fields are empty when that link is null.
      var projects = await context.NotTempProjects.ByIds(ids).WithSettings()
        .LeftJoin(
          scanIds,
          (x, y) => x.Id == y.ProjectId,
          (x, y) => new
          {
            Project = x, ScanIds = y
          })
        .LeftJoin(
          stats,
          (x, y) => x.ScanIds.LastScanResultId == y.ScanResult.Id,
          (x, y) => new
          {
            x.Project, x.ScanIds, LastScanStat = y
          })
        .LeftJoin(
          stats,
          (x, y) => x.ScanIds.PrevScanResultId == y.ScanResult.Id,
          (x, y) => new { x.Project, x.LastScanStat, PrevScanStat = y })
        .Select(x => new TopVulnerabilityProjectsEntity
        {
          ProgrammingLanguage = x.Project.Settings.ProgrammingLanguage,
          ProjectId = x.Project.Id,
          ProjectName = x.Project.Name,
          SettingsId = x.Project.SettingsId,
          ScanResultId = x.LastScanStat.ScanResult.Id,
          PolicyState = (Messages.DataContracts.Enums.PolicyState?)x.LastScanStat.ScanResult.Statistic.PolicyState,
          Progress = new Messages.DataContracts.ScanProgress(
            (AI.Domain.Scan.Enums.Stage)x.LastScanStat.ScanResult.Progress.Stage,
            x.LastScanStat.ScanResult.Progress.SubStage,
            x.LastScanStat.ScanResult.Progress.Value),
          ScanDate = x.LastScanStat.ScanResult.ScanDate,
          ScannedFileCount = x.LastScanStat.ScanResult.Statistic.ScannedFileCount,
          ScannedUrlCount = x.LastScanStat.ScanResult.Statistic.ScannedUrlCount,
          TotalFileCount = x.LastScanStat.ScanResult.Statistic.TotalFileCount,
          TotalUrlCount = x.LastScanStat.ScanResult.Statistic.TotalUrlCount,
          PotentialVulnerabilityCount = x.LastScanStat.VulnCounts.PotentialCount,
          LowLevelVulnerabilityCount = x.LastScanStat.VulnCounts.LowCount,
          MediumLevelVulnerabilityCount = x.LastScanStat.VulnCounts.MediumCount,
          HighLevelVulnerabilityCount = x.LastScanStat.VulnCounts.HighCount,
          TotalVulnerabilityCount = x.LastScanStat.VulnCounts.TotalCount,
          PrevScanResultId = x.PrevScanStat.ScanResult.Id,
          PrevPolicyState = (Messages.DataContracts.Enums.PolicyState?)x.PrevScanStat.ScanResult.Statistic.PolicyState,
          PrevProgress = new Messages.DataContracts.ScanProgress(
            (AI.Domain.Scan.Enums.Stage)x.PrevScanStat.ScanResult.Progress.Stage,
            x.PrevScanStat.ScanResult.Progress.SubStage,
            x.PrevScanStat.ScanResult.Progress.Value),
          PrevScanDate = x.PrevScanStat.ScanResult.ScanDate,
          PrevScannedFilesCount = x.PrevScanStat.ScanResult.Statistic.ScannedFileCount,
          PrevScannedUrlsCount = x.PrevScanStat.ScanResult.Statistic.ScannedUrlCount,
          PrevTotalFilesCount = x.PrevScanStat.ScanResult.Statistic.TotalFileCount,
          PrevTotalUrlsCount = x.PrevScanStat.ScanResult.Statistic.TotalUrlCount,
          PrevPotentialVulnerabilityCount = x.PrevScanStat.VulnCounts.PotentialCount,
          PrevLowLevelVulnerabilityCount = x.PrevScanStat.VulnCounts.LowCount,
          PrevMediumLevelVulnerabilityCount = x.PrevScanStat.VulnCounts.MediumCount,
          PrevHighLevelVulnerabilityCount = x.PrevScanStat.VulnCounts.HighCount,
          PrevTotalVulnerabilityCount = x.PrevScanStat.VulnCounts.TotalCount
        }).ToListAsync(cancellationToken);
      // Threat levels are worked out after materializing, with the highest level that has a
      // non-zero count winning. For example, High 0, Medium 2 and Low 7 give MEDIUM, and all zeros
      // give NONE. The previous scan gets the same rule from its Prev counts.
      foreach (var prj in projects)
      {
        prj.ThreatLevel = prj.HighLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.HIGH
          : prj.MediumLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.MEDIUM
          : prj.LowLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.LOW
          : prj.PotentialVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.POTENTIAL
          : Messages.DataContracts.Enums.ThreatLevel.NONE;
        prj.PrevThreatLevel = prj.PrevHighLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.HIGH
          : prj.PrevMediumLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.MEDIUM
          : prj.PrevLowLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.LOW
          : prj.PrevPotentialVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.POTENTIAL
          : Messages.DataContracts.Enums.ThreatLevel.NONE;
      }
      return projects;
    }

    /// <summary>
    /// Reports vulnerability counts over time for COMPLETE scans only. The optional bounds are
    /// inclusive and go through ToUniversalTime before comparing. A Utc value stays as it is, while
    /// Local and Unspecified values are treated as local time and shifted to UTC.
    /// </summary>
    public async Task<IReadOnlyCollection<VulnerabilityTimeDistribEntity>> GetVulnTimeDistribAsync(
      IReadOnlyCollection<Guid> projectIds,
      DateTime? from, DateTime? to,
      bool sortByAsc = true,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      await using var context = CreateContext();
      // The left join keeps completed scans that have no counted rows. The grouping key is project
      // plus ScanDate, so two scans of one project with the same ScanDate merge into a single
      // entry with summed counts.
      var data = await context.ScanResults.ByProjectIds(projectIds).WithProgress()
        .Where(x => x.Progress.Stage == AI.Domain.Scan.Enums.Stage.COMPLETE)
        .Where(from != null, x => x.ScanDate >= from!.Value.ToUniversalTime())
        .Where(to != null, x => x.ScanDate <= to!.Value.ToUniversalTime())
        .LeftJoin(
          ActualIssueStatisticsQuery(context),
          (x, y) => x.Id == y.ScanResultId,
          (x, y) => new
          {
            x.ProjectId,
            x.ScanDate,
            y.Level,
            y.Count
          })
        .GroupBy(
          x => new { x.ProjectId, x.ScanDate },
          x => new { x.Level, x.Count },
          (id, items) => new VulnerabilityTimeDistribEntity
          {
            ProjectId = id.ProjectId,
            ScanDate = id.ScanDate,
            PotentialVulnerabilityCount = items.Sum(x => x.Level == AI.Domain.Issue.IssueLevel.Potential ? x.Count : 0),
            LowLevelVulnerabilityCount = items.Sum(x => x.Level == AI.Domain.Issue.IssueLevel.Low ? x.Count : 0),
            MediumLevelVulnerabilityCount = items.Sum(x => x.Level == AI.Domain.Issue.IssueLevel.Medium ? x.Count : 0),
            HighLevelVulnerabilityCount = items.Sum(x => x.Level == AI.Domain.Issue.IssueLevel.High ? x.Count : 0),
            TotalVulnerabilityCount = items.Sum(x => x.Count)
          }).ToListAsync(cancellationToken);
      // Uses the same highest-non-zero-level rule as the project report, applied to each time
      // point.
      foreach (var it in data)
      {
        it.ThreatLevel = it.HighLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.HIGH
          : it.MediumLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.MEDIUM
          : it.LowLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.LOW
          : it.PotentialVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.POTENTIAL
          : Messages.DataContracts.Enums.ThreatLevel.NONE;
      }

      var calculator = new VulnerabilityStatisticCalculator(_logger);
      // Buckets the points by project, each list ordered by ScanDate ascending. Only these
      // per-project lists go to the calculator, and sortByAsc is passed through to it.
      var projectsScanDates = data
        .GroupBy(x => x.ProjectId)
        .ToDictionary(
          x => x.Key,
          g => g.OrderBy(x => x.ScanDate).ToList());
      return calculator.Calculate(projectsScanDates.Values, sortByAsc);
    }

    /// <summary>
    /// Returns (Start, End) with Start as the reconstructed totals before the newest scan and End
    /// as the current totals. Returns null when no scan of the given projects has any
    /// issue-statistic row.
    /// </summary>
    public async Task<(VulnerabilityStateEntity Start, VulnerabilityStateEntity End)?> GetVulnStateDistribAsync(
      IReadOnlyCollection<Guid> projectIds,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      // Only scans that have at least one IssueStatistics row take part, whatever its state or
      // suppression. Per project, LastId is the newest such scan and PrevId the second newest, or
      // Guid.Empty through FirstOrDefault when there is only one.
      await using var context = CreateContext();
      //select lastscan and prev scan per project
      var scanIds = await context.ScanResults.ByProjectIds(projectIds)
        .InnerJoin(
          context.IssueStatistics.Select(x => x.ScanResultId).Distinct(),
          (x, y) => x.Id == y,
          (x, y) => x)
        .GroupBy(
          x => x.ProjectId,
          x => new { x.Id, x.ScanDate },
          (projectId, items) => new
          {
            LastId = items.OrderByDescending(x => x.ScanDate).Select(x => x.Id).First(),
            PrevId = items.OrderByDescending(x => x.ScanDate).Select(x => x.Id).Skip(1).FirstOrDefault(),
            ScanDate = items.OrderByDescending(x => x.ScanDate).First().ScanDate
          }).ToListAsync(cancellationToken);

      // The project whose newest scan is the newest overall. Only that project's last change is
      // rolled back when building the Start totals.
      var lastScan = scanIds.OrderByDescending(x => x.ScanDate).FirstOrDefault();
      if (lastScan == null)
        return null;

      // Current totals add up the newest scan of every project, counting only unsuppressed rows
      // that are not Discard.
      var ids = scanIds.Select(x => x.LastId).ToList();
      // Grouping on a constant key collapses all matching count rows into one total row.
      var lastTask = IssueVulnCountsQuery(context)
        .Where(x => ids.Contains(x.ScanResultId))
        .GroupBy(
          _ => true,
          x => x,
          (_, items) => new VulnerabilityStateEntity
          {
            PotentialVulnerabilityCount = items.Sum(x => x.PotentialCount),
            LowLevelVulnerabilityCount = items.Sum(x => x.LowCount),
            MediumLevelVulnerabilityCount = items.Sum(x => x.MediumCount),
            HighLevelVulnerabilityCount = items.Sum(x => x.HighCount),
            TotalVulnerabilityCount = items.Sum(x => x.TotalCount)
          })
        .FirstAsync(cancellationToken);
      // Each query is awaited before the next one is built, because all of them run on the same
      // context.
      var current = await lastTask;
      var lastScanStatTask = IssueVulnCountsQuery(context)
        .Where(x =>x.ScanResultId == lastScan.LastId)
        .FirstOrDefaultAsync(cancellationToken);
      // Counts of the overall newest scan, or zeros when all its rows were filtered out.
      var removeStat = await lastScanStatTask ?? new IssueVulnCounts(lastScan.LastId, 0, 0, 0, 0, 0);
        
      var prevScanStatTask = IssueVulnCountsQuery(context)
        .Where(x => x.ScanResultId == lastScan.PrevId)
        .FirstOrDefaultAsync(cancellationToken);
      // When PrevId is Guid.Empty or the previous scan has no counted rows, nothing matches, so
      // zeros are used and the newest scan's counts are simply taken away.
      var addStat = await prevScanStatTask ?? new IssueVulnCounts(lastScan.PrevId, 0, 0, 0, 0, 0);
      // Start equals current minus the newest scan plus the scan before it, which gives the totals
      // as they stood before that scan. For example, current High 10, newest scan High 4 and its
      // previous scan High 6 give Start High 12.
      var prev = new VulnerabilityStateEntity
      {
        PotentialVulnerabilityCount = current.PotentialVulnerabilityCount - removeStat.PotentialCount + addStat.PotentialCount,
        LowLevelVulnerabilityCount = current.LowLevelVulnerabilityCount - removeStat.LowCount + addStat.LowCount,
        MediumLevelVulnerabilityCount = current.MediumLevelVulnerabilityCount - removeStat.MediumCount + addStat.MediumCount,
        HighLevelVulnerabilityCount = current.HighLevelVulnerabilityCount - removeStat.HighCount + addStat.HighCount,
        TotalVulnerabilityCount = current.TotalVulnerabilityCount - removeStat.TotalCount + addStat.TotalCount
      };

      // Both states use the same highest-non-zero-level rule as the other reports.
      current.ThreatLevel = current.HighLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.HIGH
        : current.MediumLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.MEDIUM
        : current.LowLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.LOW
        : current.PotentialVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.POTENTIAL
        : Messages.DataContracts.Enums.ThreatLevel.NONE;
      prev.ThreatLevel = prev.HighLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.HIGH
        : prev.MediumLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.MEDIUM
        : prev.LowLevelVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.LOW
        : prev.PotentialVulnerabilityCount > 0 ? Messages.DataContracts.Enums.ThreatLevel.POTENTIAL
        : Messages.DataContracts.Enums.ThreatLevel.NONE;
      // The tuple is positional, so prev fills Start and current fills End.
      return (prev, current);
    }

    /// <summary>
    /// One pivoted row per scan result. TotalCount sums every counted row, whatever its level.
    /// </summary>
    private record IssueVulnCounts(
      Guid ScanResultId, int PotentialCount,
      int LowCount, int MediumCount, int HighCount,
      int TotalCount);
  }
}
