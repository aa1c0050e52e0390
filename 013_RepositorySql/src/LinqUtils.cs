/*
 * Adds LinqToDB query helpers for optional filters, database-side UTC timestamps, and
 * materializing results into read-only or set collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Linq;

namespace Repository.Sql
{
    internal static class LinqUtils
    {
        /// <summary>
        /// When shouldApply is false, the query is returned unchanged. This lets callers chain
        /// optional filters without branching.
        /// </summary>
        public static IQueryable<TSource> Where<TSource>(this IQueryable<TSource> source, bool shouldApply, Expression<Func<TSource, bool>> predicate)
        {
            if (!shouldApply) return source;
            return source.Where(predicate);
        }

        public static async Task<ISet<TSource>> ToSetAsync<TSource>(this IQueryable<TSource> source, CancellationToken cancellationToken = default)
        {
            // Duplicate rows collapse according to the element type's default equality.
            return (await source.ToListAsync(cancellationToken)).ToHashSet();
        }

        /// <summary>
        /// Uses the database's current UTC timestamp at execution time, not DateTime.UtcNow on the
        /// client.
        /// </summary>
        public static IUpdatable<T> SetUtcNow<T>(this IQueryable<T> source, Expression<Func<T, DateTime>> extract)
            => source.Set(extract, () => LinqToDB.Sql.CurrentTimestampUtc);

        /// <summary>
        /// Materializes a List and exposes it only through the read-only interface.
        /// </summary>
        public static async Task<IReadOnlyCollection<TSource>> ToReadOnlyCollectionAsync<TSource>(this IQueryable<TSource> source, CancellationToken token = default)
            => await source.ToListAsync(token);

        public static async Task<IReadOnlyDictionary<TKey, TElement>> ToReadonlyDictionaryAsync<TSource, TKey, TElement>(
            this IQueryable<TSource> source,
            Func<TSource, TKey> keySelector,
            Func<TSource, TElement> elementSelector,
            CancellationToken token = default)
            => await source.ToDictionaryAsync(keySelector, elementSelector, token);

        /// <summary>
        /// Works similarly to .Select method but is used to change element state without projecting to another structure.
        /// </summary>
        public static IEnumerable<T> Modify<T>(this IEnumerable<T> source, Action<T> action)
            => source.Select(x =>
            {
                // The action runs lazily, when the result is enumerated, and runs again on every
                // enumeration.
                action(x);
                return x;
            });
    }
}
