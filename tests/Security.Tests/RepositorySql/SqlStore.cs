using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using Repository.Sql;
using Repository.Sql.DbModel.Scripts;

namespace Security.Tests.RepositorySql;

/// <summary>
/// A fresh database on the PostgreSQL server that .ci/run starts (connection string in
/// SECURITY_TEST_POSTGRES), with the store's schema created by its own script. Shared by the
/// tests of one class and dropped after them.
/// </summary>
public sealed class SqlStore : IAsyncLifetime
{
    public const string Variable = "SECURITY_TEST_POSTGRES";

    private string _server = "";
    private string _database = "";

    public string ConnectionString { get; private set; } = "";

    public DbContextFactory Factory { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        _server = Environment.GetEnvironmentVariable(Variable)
                  ?? throw new InvalidOperationException($"{Variable} is not set: run the tests through .ci/run, which starts PostgreSQL");
        _database = "security_test_" + Guid.NewGuid().ToString("N");
        await using (var connection = new NpgsqlConnection(_server))
        {
            await connection.OpenAsync();
            await new NpgsqlCommand($"CREATE DATABASE \"{_database}\"", connection).ExecuteNonQueryAsync();
        }
        ConnectionString = new NpgsqlConnectionStringBuilder(_server) { Database = _database }.ConnectionString;
        await DbSchema.CreateAsync(ConnectionString);
        Factory = new DbContextFactory(ConnectionString);
    }

    public async Task DisposeAsync()
    {
        NpgsqlConnection.ClearAllPools();
        await using var connection = new NpgsqlConnection(_server);
        await connection.OpenAsync();
        await new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{_database}\" WITH (FORCE)", connection).ExecuteNonQueryAsync();
    }

    public static NullLogger<T> Log<T>() => NullLogger<T>.Instance;
}
