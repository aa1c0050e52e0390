using System.Reflection;
using Npgsql;

namespace Repository.Sql.DbModel.Scripts
{
    /// <summary>
    /// The schema the store needs (Schema.sql beside this file, embedded in the assembly). Create
    /// runs it on the database of the connection string; it can run again on a database that has it.
    /// </summary>
    public static class DbSchema
    {
        public static string Script
        {
            get
            {
                using var stream = typeof(DbSchema).Assembly.GetManifestResourceStream(
                    typeof(DbSchema).Assembly.GetManifestResourceNames().Single(x => x.EndsWith("Schema.sql", StringComparison.Ordinal)));
                using var reader = new StreamReader(stream!);
                return reader.ReadToEnd();
            }
        }

        public static async Task CreateAsync(string connectionString, CancellationToken cancellationToken = default)
        {
            await using var connection = new NpgsqlConnection(connectionString);
            await connection.OpenAsync(cancellationToken);
            await using var command = new NpgsqlCommand(Script, connection);
            await command.ExecuteNonQueryAsync(cancellationToken);
        }
    }
}
