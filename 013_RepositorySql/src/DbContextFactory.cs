using Microsoft.Extensions.Logging;
using Repository.Sql.DbModel;
using Utilities.Common.Reliable;

namespace Repository.Sql
{
    /// <summary>
    /// Holds the PostgreSQL connection string and the retry settings, and creates a Context over
    /// them for each unit of work of the repositories.
    /// </summary>
    public class DbContextFactory
    {
        private readonly string _connectionString;
        private readonly RetrySettings _retrySettings;

        public DbContextFactory(string connectionString, RetrySettings retrySettings = null)
        {
            _connectionString = connectionString ?? throw new ArgumentNullException(nameof(connectionString));
            _retrySettings = retrySettings;
        }

        internal Context CreateContext(ILogger logger) => new Context(_connectionString, _retrySettings, logger);
    }
}
