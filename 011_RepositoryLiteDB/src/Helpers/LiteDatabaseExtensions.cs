using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;

namespace Repository.LiteDB.Helpers
{
    /// <summary>
    /// What the LiteDB 4 API gave this code and LiteDB 5 gives otherwise: a transaction object
    /// that rolls back when it is disposed uncommitted, the file-format upgrade of a store, and a
    /// NOT IN filter.
    /// </summary>
    internal static class LiteDatabaseExtensions
    {
        public static LiteTransaction BeginTransaction(this LiteDatabase database)
        {
            database.BeginTrans();
            return new LiteTransaction(database);
        }

        /// <summary>
        /// Opens the file once with the upgrade option, which converts an older file format in
        /// place and leaves a current one as it is.
        /// </summary>
        public static void Upgrade(string filename, string password)
        {
            using var database = new LiteDatabase(new ConnectionString { Filename = filename, Password = password, Upgrade = true });
        }

        public static BsonExpression NotIn(string field, IEnumerable<BsonValue> values)
        {
            var conditions = values.Select(value => Query.Not(field, value)).ToArray();
            return conditions.Length == 1 ? conditions[0] : Query.And(conditions);
        }
    }

    internal sealed class LiteTransaction : IDisposable
    {
        private readonly LiteDatabase _database;
        private bool _committed;

        public LiteTransaction(LiteDatabase database)
        {
            _database = database;
        }

        public void Commit()
        {
            _database.Commit();
            _committed = true;
        }

        public void Dispose()
        {
            if (!_committed)
            {
                _database.Rollback();
            }
        }
    }
}
