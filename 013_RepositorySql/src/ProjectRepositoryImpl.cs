/*
 * Reads and writes project rows through LinqToDB, with each public method opening its own data
 * context. It opens the context either through the base class's UsingContextAsync wrapper or
 * through CreateContext plus an explicit transaction. Reads go through the Projects, TempProjects
 * or NotTempProjects sets, and Queries.Fetch shapes full Project results. Writes that set a name
 * first check, inside a RepeatableRead transaction, whether another project already holds that
 * name, and throw a RepositoryException with UserDuplicateError if one does. Update methods report
 * success as whether at least one row changed.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Data;
using Messages.DataContracts;
using Messages.DataContracts.Common;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Common.Exceptions;
using Repository.Sql.DbModel;
using Utilities.Common.Extensions;

namespace Repository.Sql
{
	internal sealed class ProjectRepositoryImpl : RepositoryImpl
	{
		public ProjectRepositoryImpl(ILogger logger, DbContextFactory contextFactory) : base(logger, contextFactory)
		{
		}
		
		public Task<Project?> GetProjectAsync(Guid projectId, CancellationToken cancellationToken = default)
		{
			// SingleOrDefaultAsync yields null when no project has this Id and throws if more than
			// one row matches.
			return UsingContextAsync(context =>
				Queries.Fetch(context.Projects.ById(projectId))
					.SingleOrDefaultAsync(cancellationToken));
		}

		public Task<Project?> GetTempProjectAsync(Guid projectId, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(context =>
				Queries.Fetch(context.TempProjects.ById(projectId))
					.SingleOrDefaultAsync(cancellationToken));
		}

		public Task<IReadOnlyCollection<Project>> GetProjectsAsync(IReadOnlyCollection<Guid>? filterProjectIds = default, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(context =>
				LinqUtils.ToReadOnlyCollectionAsync(
					Queries.Fetch(context.NotTempProjects.ByIds(filterProjectIds)),
					cancellationToken));
		}
		
		public Task<IReadOnlyCollection<Project>> GetTempProjectsAsync(IReadOnlyCollection<Guid>? filterProjectIds = default, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(context =>
				LinqUtils.ToReadOnlyCollectionAsync(
					Queries.Fetch(context.TempProjects.ByIds(filterProjectIds)),
					cancellationToken));
		}

		/// <summary>
		/// The age is worked out in SQL from the database's current UTC timestamp, with
		/// expirationInterval in minutes. With an interval of 30, a temp project created 45 minutes
		/// ago is returned and one created 10 minutes ago is not.
		/// </summary>
		public Task<IReadOnlyCollection<Guid>> GetTempProjectIdsAsync(int expirationInterval, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(context =>
				LinqUtils.ToReadOnlyCollectionAsync(
					context.TempProjects
						.Where(x => LinqToDB.Sql.CurrentTimestampUtc - x.CreationDate > TimeSpan.FromMinutes(expirationInterval))
						.Select(x => x.Id),
					cancellationToken));
		}

		/// <summary>
		/// Only rows in NotTempProjects are counted.
		/// </summary>
		public Task<int> GetProjectsCountAsync(CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(async context =>
				await context.NotTempProjects.CountAsync(cancellationToken));
		}

		/// <summary>
		/// The name check and both inserts share one transaction. If the duplicate check throws,
		/// the transaction is disposed without a commit and nothing is written.
		/// </summary>
		public async Task AddProjectAsync(Project project, IScanSettings scanSettings, CancellationToken cancellationToken = default, bool isTemp = false)
		{
			await using var context = CreateContext();
			await using var transaction = await context
				.BeginTransactionAsync(IsolationLevel.RepeatableRead, cancellationToken);

			if (await context.Projects.ByName(project.Name).AnyAsync(cancellationToken))
			{
				throw new RepositoryException(RepositoryErrorCode.UserDuplicateError,
					$"Project with name '{project.Name}' already exists");
			}

			// Settings are inserted before the project row, which refers to them through
			// SettingsId as the join in GetAllProjectsWhereMailProfileUsedAsync shows.
			await context
				.InsertAsync(DbSettingsEntity.ToDbConverter(scanSettings), token: cancellationToken);

			await context
				.InsertAsync(DbProjectEntity.ToDbConverter(project, isTemp), token: cancellationToken);

			await transaction.CommitAsync(cancellationToken);
			// CreationDate is read back from the stored row after the commit, not taken from the
			// input. It is converted to local time and written onto the caller's project object.
			project.CreationDate = (await context.Projects
				.ById(project.Id)
				.Select(x => x.CreationDate)
				.SingleAsync(cancellationToken)).ToLocalTime();
		}

		public Task DeleteProjectAsync(Guid projectId, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(async context =>
				await context.Projects
					.ById(projectId)
					.DeleteAsync(cancellationToken));
		}

		/// <summary>
		/// ExcludeId keeps the project's own current name from counting as a duplicate. The whole
		/// entity is then written, and false comes back when no row has this Id.
		/// </summary>
		public async Task<bool> UpdateProjectAsync(Project project, bool isTemp = false, CancellationToken cancellationToken = default)
		{
			await using (var context = CreateContext())
			await using (var transaction = await context
				.BeginTransactionAsync(IsolationLevel.RepeatableRead, cancellationToken))
			{
				if (await context.Projects
					.ByName(project.Name)
					.ExcludeId(project.Id)
					.AnyAsync(cancellationToken))
				{
					throw new RepositoryException(RepositoryErrorCode.UserDuplicateError,
						$"Project with name '{project.Name}' already exists");
				}
				
				var dbModel = DbProjectEntity.ToDbConverter(project, isTemp);
				var updatedCount = await context
					.UpdateAsync(dbModel, token: cancellationToken);
				
				// The result is taken before the commit; if the commit throws, the exception
				// propagates instead of a value.
				var result = updatedCount > 0;
				await transaction.CommitAsync(cancellationToken);
				return result;
			}
		}
		
		/// <summary>
		/// Same duplicate rule as UpdateProjectAsync, but only the Name column is changed.
		/// </summary>
		public async Task<bool> UpdateProjectNameAsync(Guid projectId, string name, CancellationToken cancellationToken = default)
		{
			await using (var context = CreateContext())
			await using (var transaction = await context.BeginTransactionAsync(IsolationLevel.RepeatableRead, cancellationToken))
			{
				if (await context.Projects
					.ExcludeId(projectId)
					.ByName(name)
					.AnyAsync(cancellationToken))
				{
					throw new RepositoryException(RepositoryErrorCode.UserDuplicateError,
						$"Project with name '{name}' already exists");
				}

				var updatedCount = await context.Projects
					.ById(projectId)
					.Set(x => x.Name, name)
					.UpdateAsync(cancellationToken);
				
				var result = updatedCount > 0;
				await transaction.CommitAsync(cancellationToken);
				return result;
			}
		}
		
		/// <summary>
		/// Unlike the name updates, this runs without an explicit transaction or a duplicate check
		/// and changes only the IsTemp column.
		/// </summary>
		public Task<bool> UpdateProjectIsTempAsync(Guid projectId, bool isTemp = false, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(async context =>
			{
				var updatedCount = await context.Projects
					.ById(projectId)
					.Set(x => x.IsTemp, isTemp)
					.UpdateAsync(cancellationToken);
				
				return updatedCount > 0;
			});
		}

		public Task<string?> GetProjectNameAsync(Guid projectId, CancellationToken cancellationToken = default)
		{
			// FirstOrDefaultAsync returns null when the Id matches no row.
			return UsingContextAsync(context =>
				context.Projects
					.ById(projectId)
					.Select(x => x.Name)
					.FirstOrDefaultAsync(cancellationToken));
		}

		/// <summary>
		/// FirstOrDefaultAsync means several rows with this name give the first one rather than an
		/// error.
		/// </summary>
		public Task<Project?> GetProjectByNameAsync(string name, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(context =>
				Queries.Fetch(context.Projects.ByName(name))
					.FirstOrDefaultAsync(cancellationToken));
		}

		/// <summary>
		/// The helper gets a callback that probes whether a candidate name is already taken. Each
		/// probe runs as a query in this context under a ReadUncommitted transaction. The
		/// transaction is never committed because it only reads.
		/// </summary>
		public async Task<string> GetCorrectNameForNewProjectAsync(string initialName, CancellationToken cancellationToken = default)
		{
			await using var context = CreateContext();
			await using var transaction = await context
				.BeginTransactionAsync(IsolationLevel.ReadUncommitted, cancellationToken);

			return await ProjectCreationHelper.GenerateNameForNewProjectAsync(initialName,
				name => context.Projects
					.ByName(name)
					.AnyAsync(cancellationToken)
			);
		}

		public Task<bool> IsProjectExistsAsync(string projectName, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(context =>
				context.Projects
					.ByName(projectName)
					.AnyAsync(cancellationToken));
		}

		public Task<bool> IsProjectExistsAsync(Guid projectId, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(context =>
				context.Projects
					.ById(projectId)
					.AnyAsync(cancellationToken));
		}

		/// <summary>
		/// Returns true when no project other than projectId uses the name, so a project keeping
		/// its own name counts as available.
		/// </summary>
		public Task<bool> IsProjectNameAvailableAsync(Guid projectId, string projectName, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(async context =>
				!await context.Projects
					.ExcludeId(projectId)
					.ByName(projectName)
					.AnyAsync(cancellationToken)
			);
		}

		public Task<IReadOnlyCollection<string>> GetProjectFilePatternsAsync(Guid projectId, CancellationToken cancellationToken = default)
		{
			// A missing project or a null FilePatterns value both yield an empty array instead of
			// null.
			return UsingContextAsync(async context =>
				(await context.Projects
					.ById(projectId)
					.Select(x => x.FilePatterns)
					.SingleOrDefaultAsync(cancellationToken))?
				.ToReadOnlyCollection() ?? Array.Empty<string>());
		}

		public Task<bool> UpdateProjectFilePatternsAsync(Guid projectId, IReadOnlyCollection<string> patterns, CancellationToken cancellationToken = default)
		{
			// True when the Id matched a row that was updated.
			return UsingContextAsync(async context =>
				await context.Projects
					.ById(projectId)
					.Set(x => x.FilePatterns, patterns)
					.UpdateAsync(cancellationToken) > 0);
		}
		
		/// <summary>
		/// SetUtcNow stamps LastScanDate, and UpdateWithOutputAsync returns the updated value from
		/// the same statement. SingleAsync throws when the Id matches no row, so a missing project
		/// raises an error instead of a default date.
		/// </summary>
		public Task<DateTime> UpdateProjectScanDateAsync(Guid projectId, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(async context => 
				await context.Projects
					.ById(projectId)
					.SetUtcNow(x => x.LastScanDate)
					.UpdateWithOutputAsync(
						(old, upd) => upd.LastScanDate)
					.SingleAsync(cancellationToken));
		}

		public Task<IReadOnlyCollection<BriefProjectInfo>> GetAllProjectsWhereMailProfileUsedAsync(Guid mailProfileId, CancellationToken cancellationToken = default)
		{
			// Only settings that send reports after a scan and use this mail profile are joined to
			// projects through SettingsId. Distinct removes repeated Id and Name pairs before they
			// are mapped.
			return UsingContextAsync(context =>
				LinqUtils.ToReadOnlyCollectionAsync(
					context.Settings
						.Where(x => x.SendEmailWithReportsAfterScan)
						.Where(x => x.MailProfileId == mailProfileId)
						.InnerJoin(context.Projects, (x, y) => x.Id == y.SettingsId, (x, y) => new
						{
							y.Id,
							y.Name
						})
						.Distinct()
						.Select(x => new BriefProjectInfo(x.Id, x.Name)),
					cancellationToken));
		}
	}
}
