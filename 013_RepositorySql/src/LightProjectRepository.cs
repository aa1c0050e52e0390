/*
 * Gives read-only access to projects, reading only the Id column through the inherited
 * UsingContextAsync.
 */
using System.Linq;
using Repository.Common;
using System.Threading;
using System.Threading.Tasks;
using LinqToDB;
using System.Collections.Generic;
using AI.Enterprise.Security.Entities;
using System.Transactions;
using Repository.Sql.DbModelConverters;
using Microsoft.Extensions.Logging;
using LinqToDB.Data;
using System.Data.Common;
using Repository.Sql.DbModel.Scripts;
using Repository.Sql.DbModel;

namespace Repository.Sql
{
	public class LightProjectRepository : RepositoryImpl, ILightProjectRepository
	{
		public LightProjectRepository(
			ILogger<LightProjectRepository> logger,
			DbContextFactory contextFactory) : base(logger, contextFactory)
		{
		}


		public Task<IReadOnlyCollection<Project>> GetAllAsync(CancellationToken cancellationToken)
		{
			// Only Id is read from the database. The other two constructor arguments are left at
			// their default values, so these projects carry nothing beyond the id.
			return UsingContextAsync(context => context.Projects.Select(x => new Project(x.Id, default, default)).ToReadOnlyCollectionAsync(cancellationToken));
		}

		public Task<IReadOnlyCollection<Guid>> GetAllIdsAsync(CancellationToken cancellationToken)
		{
			return UsingContextAsync(context => context.Projects.Select(x => x.Id).ToReadOnlyCollectionAsync(cancellationToken));
		}

		public Task<bool> IsProjectExistsAsync(Guid projectId, CancellationToken cancellationToken)
		{
			// AnyAsync lets the database test for a match without loading the row. It yields false
			// when no project has this id.
			return UsingContextAsync(context => context.Projects.AnyAsync(x => x.Id == projectId, cancellationToken));
		}
	}
}
