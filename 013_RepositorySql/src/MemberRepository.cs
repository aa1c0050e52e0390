/*
 * Reads and rewrites each user's global and project role assignments through linq2db contexts
 * supplied by the base class. The read path flattens users, their project memberships and project
 * names into joined rows, then regroups them into one UserInfo per user in memory. Upsert and
 * Delete each run on one context inside one transaction and report what changed as a
 * UserModifyInfo that maps each MemberAction to the affected members. Upsert writes newly assigned
 * identity values back into the UserInfo it was given.
 */
using AI.Enterprise.Security.Entities;
using AI.Enterprise.Security.Projections;
using LinqToDB;
using LinqToDB.Data;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Sql.DbModel;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Repository.Sql
{
  public class MemberRepository : RepositoryImpl, IMemberRepository
  {
    public MemberRepository(ILogger<MemberRepository> logger, DbContextFactory contextFactory)
      : base(logger, contextFactory)
    {
    }

    /// <summary>
    /// A null filter selects every user; root users and users with a null Name are always excluded.
    /// The left joins give one row per user and membership pair, and a user with no memberships
    /// still yields one row whose Member is null.
    /// </summary>
    private Task<IEnumerable<UserInfo>> InternalGetAsync(Expression<Func<DbUserEntity, bool>> filter, CancellationToken cancellationToken)
    {
      return UsingContextAsync(async context =>
      {
        var query = context.Users.Where(filter != null, filter)
                                 .Where(x => x.IsRoot == false)
                                 .Where(x => x.Name != null)
                                 .LoadWith(x => x.GlobalMember)
                                 .LeftJoin(context.ProjectMembers, (x, y) => x.Id == y.UserId, (x, y) => new { User = x, Member = y })
                                 .LeftJoin(context.NotTempProjects, (x, y) => x.Member.ProjectId == y.Id, (x, y) => new { x.User, x.Member, ProjectName = y.Name });

        // Rows are fully loaded here, so the grouping below runs in memory and does not need the
        // context.
        var users = await query.ToListAsync(cancellationToken);

        // For example, a user with two project memberships arrives as two rows and leaves as one
        // UserInfo holding two ProjectMemberInfos.
        return users.GroupBy(x => x.User.Id)
                    .Select(g =>
                    {
                      // Every row in a group carries the same user, and GlobalMember was eagerly
                      // loaded through LoadWith.
                      var user = g.First().User;

                      var globalMemberInfo = user.GlobalMember == null ? null : new GlobalMemberInfo(user.GlobalMember.Id, user.GlobalMember.RoleId);
                      var projectMemberInfos = g.Where(x => x.Member != null)
                                                .Where(x => x.ProjectName != null)
                                                .Select(x => new ProjectMemberInfo(x.Member.Id, x.Member.RoleId, x.Member.ProjectId, x.ProjectName))
                                                .ToList();

                      return new UserInfo(user.Id, globalMemberInfo, projectMemberInfos)
                      {
                        Email = user.Email,
                        Name = user.Name,
                        IsActive = user.IsActive
                      };
                    });
      });
    }

    /// <summary>
    /// Returns null when no user matches or the user is filtered out as root or unnamed; grouping
    /// by Id leaves at most one entry.
    /// </summary>
    public async Task<UserInfo> GetAsync(Guid userId, CancellationToken cancellationToken)
      => (await InternalGetAsync(x => x.Id == userId, cancellationToken)).SingleOrDefault();

    public async Task<IReadOnlyCollection<UserInfo>> GetAllAsync(CancellationToken cancellationToken)
      => (await InternalGetAsync(null, cancellationToken)).ToList();

    /// <summary>
    /// An Id of 0 on the global or any project info means "insert"; any other value means "update
    /// that row". Whatever the caller leaves out is deleted, and every step commits together or not
    /// at all.
    /// </summary>
    public async Task<UserModifyInfo> UpsertAsync(UserInfo userInfo, CancellationToken cancellationToken)
    {
      await using var context = CreateContext();
      await using var transaction = await context.BeginTransactionAsync(cancellationToken);

      var result = new UserModifyInfo();
      var globalMemberAction = new Dictionary<MemberAction, GlobalMember>();

      if (userInfo.GlobalMemberInfo != null)
      {
        var globalMember = new GlobalMember {
          Id = userInfo.GlobalMemberInfo.Id,
          RoleId = userInfo.GlobalMemberInfo.RoleId,
          UserId = userInfo.UserId,
          AssignedBy = RoleAssignedBy.Member
        };

        // An insert is refused when the user already has a member-assigned global row; the
        // exception is thrown before commit, so nothing from this call is kept.
        if (userInfo.GlobalMemberInfo.Id == 0)
        {
          var exists = await context.GlobalMembers
                                    .Where(x => x.UserId == userInfo.UserId)
                                    .Where(x => x.AssignedBy == RoleAssignedBy.Member)
                                    .AnyAsync(cancellationToken);

          if (exists)
            throw new InvalidOperationException($"Global member with user id \"{userInfo.UserId}\" already exists.");

          globalMember.Id = await context.InsertWithInt64IdentityAsync(DbGlobalMemberEntity.ToDbConverter(globalMember), token: cancellationToken);
          userInfo.GlobalMemberInfo.Id = globalMember.Id;

          globalMemberAction[MemberAction.Added] = globalMember;
        }
        else
        {
          // After updating the row by id, the user's other global rows with a different role are
          // deleted.
          await context.GlobalMembers.Where(x => x.Id == globalMember.Id)
                                     .Set(x => x.AssignedBy, RoleAssignedBy.Member)
                                     .Set(x => x.UserId, globalMember.UserId)
                                     .Set(x => x.RoleId, globalMember.RoleId)
                                     .UpdateAsync(cancellationToken);

          globalMemberAction[MemberAction.Updated] = globalMember;

          await context.GlobalMembers.Where(x => x.UserId == globalMember.UserId)
                                     .Where(x => x.RoleId != globalMember.RoleId)
                                     .DeleteAsync(cancellationToken);
        }
      }
      else
      {
        // With no global info supplied, the user's existing global row is deleted and reported as
        // Removed.
        var gmQuery = context.GlobalMembers.Where(x => x.UserId == userInfo.UserId);
        var gm = await gmQuery.Fetch().SingleOrDefaultAsync(cancellationToken);

        if (gm != null)
        {
          await gmQuery.DeleteAsync(cancellationToken);

          globalMemberAction[MemberAction.Removed] = gm;
        }
      }

      result.GlobalMember = globalMemberAction;

      // Captured before the insert loop, because inserting assigns non-zero ids to the new infos
      // and would otherwise make them look like existing rows to update.
      var existingProjectMemberInfos = userInfo.ProjectMemberInfos.Where(x => x.Id != 0).ToList();
      var addedProjectMembers = new List<ProjectMember>();
      foreach (var projectMemberInfo in userInfo.ProjectMemberInfos.Where(x => x.Id == 0))
      {
        var projectMember = new ProjectMember { AssignedBy = RoleAssignedBy.Member, ProjectId = projectMemberInfo.ProjectId, RoleId = projectMemberInfo.RoleId, UserId = userInfo.UserId };
        projectMember.Id = await context.InsertWithInt64IdentityAsync(DbProjectMemberEntity.ToDbConverter(projectMember), token: cancellationToken);
        projectMemberInfo.Id = projectMember.Id;

        addedProjectMembers.Add(projectMember);
      }

      var updatedProjectMembers = new List<ProjectMember>();
      foreach (var projectMemberInfo in existingProjectMemberInfos)
      {
        var projectMember = new ProjectMember { Id = projectMemberInfo.Id, AssignedBy = RoleAssignedBy.Member, ProjectId = projectMemberInfo.ProjectId, RoleId = projectMemberInfo.RoleId, UserId = userInfo.UserId };
        await context.ProjectMembers.Where(x => x.Id == projectMember.Id)
                                    .Set(x => x.ProjectId, projectMember.ProjectId)
                                    .Set(x => x.UserId, projectMember.UserId)
                                    .Set(x => x.RoleId, projectMember.RoleId)
                                    .UpdateAsync(cancellationToken);

        updatedProjectMembers.Add(projectMember);
      }

      // Taken after the inserts, so the new ids are kept. For example, incoming ids 5 and 0, with
      // 0 inserted as 9, give {5, 9}; stored rows 5, 7 and 9 then lose only row 7.
      var ids = userInfo.ProjectMemberInfos.Select(x => x.Id).ToList();

      var pmQuery = context.ProjectMembers.Where(x => x.UserId == userInfo.UserId)
                                          .Where(x => ids.Contains(x.Id) == false);

      // The rows are read before deletion so that they can be reported as Removed.
      var removedProjectMembers = await pmQuery.Fetch().ToListAsync(cancellationToken);

      await pmQuery.DeleteAsync(cancellationToken);

      // A key is added only when its list is non-empty, so callers can test for a key instead of
      // checking for an empty collection.
      var projectMemberActions = new Dictionary<MemberAction, IReadOnlyCollection<ProjectMember>>();
      if (addedProjectMembers.Any()) projectMemberActions[MemberAction.Added] = addedProjectMembers;
      if (updatedProjectMembers.Any()) projectMemberActions[MemberAction.Updated] = updatedProjectMembers;
      if (removedProjectMembers.Any()) projectMemberActions[MemberAction.Removed] = removedProjectMembers;

      result.ProjectMembers = projectMemberActions;

      await transaction.CommitAsync(cancellationToken);

      return result;
    }

    /// <summary>
    /// Removes every global and project row for the user in one transaction, reading each set first
    /// so that it can be reported. When there is nothing to remove, empty immutable dictionaries
    /// are returned rather than null.
    /// </summary>
    public async Task<UserModifyInfo> DeleteAsync(Guid userId, CancellationToken cancellationToken)
    {
      await using var context = CreateContext();
      await using var transaction = await context.BeginTransactionAsync(cancellationToken);

      var gmQuery = context.GlobalMembers.Where(x => x.UserId == userId);
      var globalMember = await gmQuery.Fetch().SingleOrDefaultAsync(cancellationToken);
      await gmQuery.DeleteAsync(cancellationToken);

      var pmQuery = context.ProjectMembers.Where(x => x.UserId == userId);
      var projectMembers = await pmQuery.Fetch().ToListAsync(cancellationToken);
      await pmQuery.DeleteAsync(cancellationToken);

      var result = new UserModifyInfo
      {
        GlobalMember = globalMember != null ? new Dictionary<MemberAction, GlobalMember> { { MemberAction.Removed, globalMember } } : ImmutableDictionary<MemberAction, GlobalMember>.Empty,
        ProjectMembers = projectMembers.Any() ? new Dictionary<MemberAction, IReadOnlyCollection<ProjectMember>> { { MemberAction.Removed, projectMembers } } : ImmutableDictionary<MemberAction, IReadOnlyCollection<ProjectMember>>.Empty,
      };

      await transaction.CommitAsync(cancellationToken);

      return result;
    }

    /// <summary>
    /// Returns the subset of the given ids that have at least one global or project membership row.
    /// For example, asking for A, B and C, where only A has a project row and B has a global row,
    /// yields A and B, and Distinct removes duplicates.
    /// </summary>
    public Task<IReadOnlyCollection<Guid>> CheckDefinedUsersAsync(IReadOnlyCollection<Guid> userIds, CancellationToken cancellationToken)
      => UsingContextAsync(context => context.GlobalMembers
                                             .Select(x => x.UserId)
                                             .Union(context.ProjectMembers.Select(x => x.UserId))
                                             .Where(id => userIds.Contains(id))
                                             .Distinct()
                                             .ToReadOnlyCollectionAsync(cancellationToken));

  }
}
