using LinqToDB.Data.RetryPolicy;
using Npgsql;
using Utilities.Common.Reliable;

namespace Repository.Sql.DbModel
{
    /// <summary>
    /// Retries a database call that failed with a transient PostgreSQL error (a dropped
    /// connection, a serialization failure, a deadlock) as the settings allow, waiting longer after
    /// each try; other errors fail at once.
    /// </summary>
    internal sealed class RetryPolicy : RetryPolicyBase
    {
        public RetryPolicy(RetrySettings settings)
            : base(settings.MaxRetryCount, settings.MaxRetryDelay, 1.1, 2, TimeSpan.FromSeconds(1))
        {
        }

        protected override bool ShouldRetryOn(Exception exception) =>
            exception is NpgsqlException { IsTransient: true };
    }
}
