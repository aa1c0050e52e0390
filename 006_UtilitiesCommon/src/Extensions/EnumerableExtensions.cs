using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Utilities.Common.Extensions
{
    /// <summary>
    /// Extension methods on <see cref="IEnumerable{T}"/>.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns given collection or empty collection if gien collaction is <c>null</c> reference.
        /// Avoids boxing if given collection is <see cref="T[]"/> type.
        /// </summary>
        /// <typeparam name="T">Type of colection item.</typeparam>
        /// <param name="source">Collection to check.</param>
        /// <returns>Non-<c>null</c> collection.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static IEnumerable<T> OrEmpty<T>(this IEnumerable<T> source)
            => source ?? Array.Empty<T>();

        /// <summary>
        /// Returns given collection or empty collection if gien collaction is <c>null</c> reference.
        /// Avoids boxing if given collection is <see cref="T[]"/> type.
        /// </summary>
        /// <typeparam name="T">Type of colection item.</typeparam>
        /// <param name="source">Collection to check.</param>
        /// <returns>Non-<c>null</c> collection.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T[] OrEmpty<T>(this T[] source)
            => source ?? Array.Empty<T>();

        /// <summary>
        /// Returns given collection or empty collection if gien collaction is <c>null</c> reference.
        /// Avoids boxing if given collection is <see cref="T[]"/> type (Important: not work for any <see cref="ICollection{T}"/> implementation, but only for <see cref="T[]"/>).
        /// </summary>
        /// <typeparam name="T">Type of colection item.</typeparam>
        /// <param name="source">Collection to check.</param>
        /// <returns>Non-<c>null</c> collection.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static IReadOnlyCollection<T> OrEmpty<T>(this IReadOnlyCollection<T> source)
            => source ?? Array.Empty<T>();

        /// <summary>
        /// Returns given collection or empty collection if gien collaction is <c>null</c> reference.
        /// </summary>
        /// <typeparam name="TKey">Type of collection key</typeparam>
        /// <typeparam name="TValue">Type of collection value</typeparam>
        /// <param name="source">Collection to check.</param>
        /// <returns>Non-<c>null</c> collection.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static IReadOnlyDictionary<TKey, TValue> OrEmpty<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> source)
            => source ?? ImmutableDictionary<TKey, TValue>.Empty;

        /// <summary>
        /// Returns given collection as <see cref="ICollection{T}"/> or, if given collection is not <see cref="ICollection{T}"/>, new instance of <see cref="List{T}"/>, containing given collection items.
        /// </summary>
        /// <typeparam name="T">Type of collection item.</typeparam>
        /// <param name="source">Collection.</param>
        /// <returns>Collection that can be safely and freely stored and it's unchenging.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [return: NotNullIfNotNull(nameof(source))]
        public static ICollection<T> ToCollection<T>(this IEnumerable<T> source)
            => source as ICollection<T> ?? source?.ToList();

        /// <summary>
        /// Returns given collection as <see cref="IReadOnlyCollection{T}"/> or, if given collection is not <see cref="IReadOnlyCollection{T}"/>, new array instance containing given collection items.
        /// </summary>
        /// <typeparam name="T">Type of collection item.</typeparam>
        /// <param name="source">Collection.</param>
        /// <returns>Collection that can be safely and freely stored and it's unchenging.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [return: NotNullIfNotNull(nameof(source))]
        public static IReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> source)
            => source as IReadOnlyCollection<T> ?? source?.ToArray();

        /// <summary>
        /// Returns given dictionary collection as <see cref="IReadOnlyDictionary{TKey,TValue}"/> or, if given collection is not <see cref="IReadOnlyDictionary{TKey,TValue}"/>, new <see cref="ImmutableDictionary{TKey,TValue}"/> instance containing given collection items.
        /// </summary>
        /// <typeparam name="TKey">Type of collection key.</typeparam>
        /// <typeparam name="TValue">Type of collection value.</typeparam>
        /// <param name="source">Collection.</param>
        /// <returns>Collection that can be safely and freely stored and it's unchenging.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [return: NotNullIfNotNull(nameof(source))]
        public static IReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TKey, TValue>(this IDictionary<TKey, TValue> source)
            => source as IReadOnlyDictionary<TKey, TValue> ?? source?.ToDictionary(x => x.Key, x => x.Value);

        /// <summary>
        /// Safely than !collection.Any() or collection.Any(predicat) for any <see cref="ICollection{T}"/> implementations (in other way returns <c>true</c>).
        /// </summary>
        /// <typeparam name="T">Type of collection item.</typeparam>
        /// <param name="source">Collection.</param>
        /// <returns>Returns <c>true</c> if collecition is <c>null</c> ot contains no any item, otherwise <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsEmpty<T>([NotNullWhen(false)] this IEnumerable<T> source)
            => source == null || (source is IReadOnlyCollection<T> c ? c.Count == 0 : !source.Any());

        /// <summary>
        /// Safely than !collection.Any() or collection.Any(predicat) for any <see cref="ICollection{T}"/> implementations (in other way returns <c>true</c>).
        /// </summary>
        /// <typeparam name="T">Type of collection item.</typeparam>
        /// <param name="source">Collection.</param>
        /// <returns>Returns <c>true</c> if collecition is <c>null</c> ot contains no any item, otherwise <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrEmpty<T>([NotNullWhen(false)] this IEnumerable<T> source)
            => source == null || (source is IReadOnlyCollection<T> c ? c.Count == 0 : !source.Any());

        /// <summary>
        /// Returns <c>True</c> if collecition is <c>null</c> ot contains no any item, otherwise <c>False</c>, by fast that source.Any() for any <see cref="ICollection{T}"/> implementations.
        /// </summary>
        /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
        /// <typeparam name="TValue">The type of the dictionary values.</typeparam>
        /// <param name="source">The source dictionary.</param>
        /// <returns><c>True</c> if collecition is <c>null</c> ot contains no any item, otherwise <c>False</c></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrEmpty<TKey, TValue>([NotNullWhen(false)] this IDictionary<TKey, TValue> source)
            => source == null || (source is IReadOnlyDictionary<TKey, TValue> c ? c.Count == 0 : !source.Any());

        /// <summary>
        /// Safety than <see cref="Enumerable.SequenceEqual{TSource}(System.Collections.Generic.IEnumerable{TSource},System.Collections.Generic.IEnumerable{TSource})"/> method bacause comparing null or different sized collection returns <c>false</c>.
        /// </summary>
        /// <typeparam name="T">/The type of the elements of the input sequences.</typeparam>
        /// <param name="source">The collection to compare.</param>
        /// <param name="target">The collection to compare.</param>
        /// <param name="comparer">An <see cref="IEqualityComparer{T}"/> to use to compare elements.</param>
        /// <param name="nullAsEmpty">Whether to consider <c>null</c> value as an empty collection.</param>
        /// <returns>True if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool SafeSequenceEqual<T>(this IEnumerable<T> source, IEnumerable<T> target, IEqualityComparer<T> comparer, bool nullAsEmpty = false)
        {
            // Same reference covers both being null, so two null sequences are equal even when
            // nullAsEmpty is false.
            if (ReferenceEquals(source, target))
                return true;

            // Substituting empty arrays makes null compare equal to any empty sequence, but null
            // against a non-empty sequence still ends up false through the count check or
            // SequenceEqual.
            if (nullAsEmpty)
            {
                source ??= Array.Empty<T>();
                target ??= Array.Empty<T>();
            }

            // Reached only when nullAsEmpty is false and exactly one side is null, because the
            // both-null case already returned true above.
            if (source == null || target == null)
                return false;

            // The count shortcut applies only when both sides expose a count; otherwise
            // SequenceEqual walks both sequences to find a length mismatch.
            if (source is IReadOnlyCollection<T> sc && target is IReadOnlyCollection<T> tc && sc.Count != tc.Count)
                return false;

            // A null comparer falls back to the default equality of T, so passing null is the same
            // as calling the overload without a comparer.
            return source.SequenceEqual(target, comparer ?? EqualityComparer<T>.Default);
        }

        /// <summary>
        /// Safety than <see cref="Enumerable.SequenceEqual{TSource}(System.Collections.Generic.IEnumerable{TSource},System.Collections.Generic.IEnumerable{TSource})"/> method bacause comparing null or different sized collection returns <c>false</c>.
        /// </summary>
        /// <typeparam name="T">/The type of the elements of the input sequences.</typeparam>
        /// <param name="source">The collection to compare.</param>
        /// <param name="target">The collection to compare.</param>
        /// <param name="nullAsEmpty">Whether to consider <c>null</c> value as an empty collection.</param>
        /// <returns>True if the two source sequences are of equal length and their corresponding elements are equal according to the default equality comparer for their type; otherwise, false.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool SafeSequenceEqual<T>(this IEnumerable<T> source, IEnumerable<T> target, bool nullAsEmpty = false)
            => source.SafeSequenceEqual(target, comparer: null, nullAsEmpty);

        /// <summary>
        /// Safety than <see cref="DictionaryTest.SafeEqual{TKey,TValue}(System.Collections.Generic.IDictionary{TKey,TValue},System.Collections.Generic.IDictionary{TKey,TValue})"/> method bacause comparing null or different sized dictionaries returns <c>false</c>.
        /// </summary>
        /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
        /// <typeparam name="TValue">The type of the dictionary values.</typeparam>
        /// <param name="source">The source dictionary.</param>
        /// <param name="target">The target dictionary.</param>
        /// <param name="comparer"><see cref="IEqualityComparer{T}"/> for comparing dictionary values.</param>
        /// <returns>Returns <c>true</c> if dictionaries are of equal length and elements are equal; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool SafeDictionaryEqual<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> source, IReadOnlyDictionary<TKey, TValue> target, IEqualityComparer<TValue> comparer)
        {
            // r starts true only for the same reference, which includes both dictionaries being
            // null.
            var r = ReferenceEquals(source, target);
            var l = true;
            // A dictionary that also exposes a count of pairs lets a size mismatch be rejected
            // before any key lookup; without counts, l stays true and only the key loop decides.
            if (!r && source is IReadOnlyCollection<KeyValuePair<TKey, TValue>> sC && target is IReadOnlyCollection<KeyValuePair<TKey, TValue>> tC)
                l = sC.Count == tC.Count;
            // When exactly one side is null, r stays false and is returned as is.
            if (!r && source != null && target != null)
            {
                r = l;
                if (r)
                {
                    var c = comparer ?? EqualityComparer<TValue>.Default;
                    // Only keys of source are checked, so equality depends on the count check
                    // above to catch extra keys in target. Example: if counts are unknown, source
                    // {a:1} and target {a:1, b:2} compare as equal.
                    foreach (var key in source.Keys)
                    {
                        // Values are compared with the value comparer, while key lookup uses
                        // target's own key comparer.
                        if (!target.TryGetValue(key, out var targetV) || !c.Equals(source[key], targetV))
                        {
                            r = false;
                            break;
                        }
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Safety than <see cref="DictionaryTest.SafeEqual{TKey}(System.Collections.Generic.IDictionary{TKey,string},System.Collections.Generic.IDictionary{TKey,string},System.StringComparison)"/> method bacause comparing null or different sized dictionaries returns <c>false</c>.
        /// </summary>
        /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
        /// <param name="source">The source dictionary.</param>
        /// <param name="target">The target dictionary.</param>
        /// <param name="comparison"><see cref="StringComparison"/> for comparing string dictionary values.</param>
        /// <param name="skipNull">Whether to consider <c>null</c> value as an empty string.</param>
        /// <returns>Returns <c>true</c> if dictionaries are of equal length and elements are equal; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool SafeDictionaryEqual<TKey>(this IReadOnlyDictionary<TKey, string> source, IReadOnlyDictionary<TKey, string> target, StringComparison comparison = StringComparison.Ordinal, bool skipNull = false)
        {
            var r = ReferenceEquals(source, target);
            var l = true;
            if (!r && source is IReadOnlyCollection<KeyValuePair<TKey, string>> sC && target is IReadOnlyCollection<KeyValuePair<TKey, string>> tC)
                l = sC.Count == tC.Count;
            // Returns true for the same reference, including both null, and false when exactly one
            // side is null.
            if (r || source == null || target == null)
                return r;

            r = l;
            if (!r)
                return r;

            // As in the generic overload, only source keys are walked, so an unequal size goes
            // undetected when the counts are not available.
            foreach (var key in source.Keys)
            {
                // A key matches when both values are null, or with skipNull when both are null or
                // empty; otherwise both must be non-null and equal under the given comparison.
                // Example: with skipNull, null and "" match, but without it they do not.
                if (!target.TryGetValue(key, out var targetV) || !(skipNull
                    ? string.IsNullOrEmpty(source[key]) && string.IsNullOrEmpty(targetV)
                    : source[key] == null && targetV == null) &&
                    (source[key] == null || targetV == null || !source[key].Equals(targetV, comparison)))
                {
                    r = false;
                    break;
                }
            }
            return r;
        }

        /// <summary>
        /// Safety than <see cref="DictionaryTest.SafeEqual{TKey,TValue}(System.Collections.Generic.IDictionary{TKey,TValue},System.Collections.Generic.IDictionary{TKey,TValue})"/> method bacause comparing null or different sized dictionaries returns <c>false</c>.
        /// </summary>
        /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
        /// <typeparam name="TValue">The type of the dictionary values.</typeparam>
        /// <param name="source">The source dictionary.</param>
        /// <param name="target">The target dictionary.</param>
        /// <returns>Returns <c>true</c> if dictionaries are of equal length and elements are equal; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool SafeDictionaryEqual<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> source, IReadOnlyDictionary<TKey, TValue> target)
            => source.SafeDictionaryEqual<TKey, TValue>(target, null);

        #region IList<T>

        /// <summary>
        /// Returns the index of the first element in the collection that matches the conditions defined by the specified predicate.
        /// </summary>
        /// <typeparam name="T">Type of collection item.</typeparam>
        /// <param name="source">Collection to seek index of.</param>
        /// <param name="predicate">The <see cref="Func{T, TResult}"/> delegate that functions as a predicate, returning <c>true</c> for the elements to match.</param>
        /// <returns>Resulting index or -1 if not found.</returns>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var index = 0;
            // The whole source is enumerated until a match, so a lazy sequence runs its side
            // effects up to the matching element.
            foreach (var item in source)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the first element in the collection that matches the conditions defined by the specified predicate.
        /// </summary>
        /// <typeparam name="T">Type of collection item.</typeparam>
        /// <param name="source">Collection to seek index of.</param>
        /// <param name="predicate">The <see cref="Func{T, TResult}"/> delegate that functions as a predicate, returning <c>true</c> for the elements to match.</param>
        /// <param name="startIndex">The index to begin the search from.</param>
        /// <returns>Resulting index or -1 if not found.</returns>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate, int startIndex)
        {
            var index = 0;
            foreach (var item in source)
            {
                // Elements before startIndex are still enumerated but not tested; a negative
                // startIndex acts like zero.
                if (index >= startIndex)
                {
                    if (predicate(item))
                        return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the first element in the collection that matches the conditions defined by the specified predicate.
        /// </summary>
        /// <typeparam name="T">Type of collection item.</typeparam>
        /// <param name="source">Collection to seek index of.</param>
        /// <param name="predicate">The <see cref="Func{T, TResult}"/> delegate that functions as a predicate, returning <c>true</c> for the elements to match.</param>
        /// <param name="startIndex">The index to begin the search from.</param>
        /// <param name="count">The number of elements in the section to search.</param>
        /// <returns>Resulting index or -1 if not found.</returns>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate, int startIndex, int count)
        {
            var index = 0;
            foreach (var item in source)
            {
                if (index >= startIndex)
                {
                    // The search window is startIndex through startIndex + count - 1. Example:
                    // startIndex 2 and count 3 test indexes 2, 3 and 4, then stop. A count of zero
                    // or less tests nothing.
                    if (index > startIndex + count - 1)
                        break;
                    if (predicate(item))
                        return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Inserts given item at specified location in a collection and returns resulting collection.
        /// </summary>
        /// <typeparam name="T">Type of collection items.</typeparam>
        /// <param name="source">Source collection to insert into.</param>
        /// <param name="item">Item to insert.</param>
        /// <param name="index">Location of item to be inserted.</param>
        /// <returns>The resulting collection.</returns>
        public static IEnumerable<T> InsertAt<T>(this IEnumerable<T> source, T item, int index)
        {
            var isInserted = false;

            var i = 0;
            // Enumeration is deferred: nothing here runs until the result is iterated, and the
            // same enumerator is shared by both loops.
            using var enumerator = source.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // i is post-incremented, so the item is yielded before the element that currently
                // sits at index. Example: [a,b,c] with index 1 gives [a,x,b,c].
                if (index == i++)
                {
                    yield return item;
                    yield return enumerator.Current;

                    isInserted = true;
                }
                else
                {
                    yield return enumerator.Current;
                }
            }

            // The first loop already drains the enumerator, so this loop never yields anything.
            while (enumerator.MoveNext())
                yield return enumerator.Current;

            // An index at or past the end appends the item; a negative index also ends up
            // appending it, since it never matches.
            if (!isInserted)
                yield return item;
        }

        #endregion

        #region Union, Except, Concat

        /// <summary>
        /// Produces the set union of two sequences by using the comparer.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the input sequences.</typeparam>
        /// <param name="source">The source collection.</param>
        /// <param name="item">The item to include.</param>
        /// <param name="comparer">An IEqualityComparer<T> to use to compare elements.</param>
        /// <returns>An System.Collections.Generic.IEnumerable<T> that contains the elements of both the source and the item without duplicates.</returns>
        public static IEnumerable<T> Union<T>(this IEnumerable<T> source, T item, IEqualityComparer<T> comparer = null)
        {
            // A null comparer means default equality for T.
            comparer ??= EqualityComparer<T>.Default;

            var isItemExists = false;
            foreach (var x in source)
            {
                // Every source element is yielded, including duplicates, so this is not a set
                // union of source; it only avoids adding the item a second time.
                isItemExists |= comparer.Equals(x, item);
                yield return x;
            }

            // Whether the item already exists is known only after the full pass, so the item can
            // only come last.
            if (!isItemExists)
                yield return item;
        }

        /// <summary>
        /// Produces the set except two sequences by using the comparer.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the input sequences.</typeparam>
        /// <param name="source">The source collection.</param>
        /// <param name="item">The item to exclude.</param>
        /// <param name="comparer">An IEqualityComparer<T> to use to compare elements.</param>
        /// <returns>An System.Collections.Generic.IEnumerable<T> that contains difference between the source and the item.</returns>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> source, T item, IEqualityComparer<T> comparer = null)
        {
            comparer ??= EqualityComparer<T>.Default;

            // Every element equal to the item is dropped, not just the first one.
            foreach (var x in source)
                if (!comparer.Equals(x, item))
                    yield return x;
        }

        /// <summary>
        /// Concatenates a sequence with the item.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the input sequences.</typeparam>
        /// <param name="source">The source collection.</param>
        /// <param name="item">The item to include/append.</param>
        /// <returns>An System.Collections.Generic.IEnumerable<T> that contains the elements of source followed by the item in the order they appear.</returns>
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> source, T item)
        {
            foreach (var x in source)
                yield return x;
            yield return item;
        }

        #endregion

        #region ToListDictionary

        /// <summary>
        /// Groups the elements of a sequence according to a specified key selector function and creates a dictionary where each key contains list values.
        /// </summary>
        /// <typeparam name="TKey">The type of the key returned by keySelector.</typeparam>
        /// <typeparam name="TValue">The type of the elements in source.</typeparam>
        /// <param name="source">An System.Collections.Generic.IEnumerable<T> whose elements are grouped and transformed to the dictionary.</param>
        /// <param name="keySelector">A function to extract the key for each element.</param>
        /// <returns>A dictionary where each key contains list values.</returns>
        public static Dictionary<TKey, List<TValue>> ToListDictionary<TKey, TValue>(this IEnumerable<TValue> source, Func<TValue, TKey> keySelector)
            => source.GroupBy(keySelector).ToListDictionary();

        /// <summary>
        /// Groups the elements of a sequence according to a specified key selector function and creates a dictionary where each key contains list values.
        /// </summary>
        /// <typeparam name="TKey">The type of the key returned by keySelector.</typeparam>
        /// <typeparam name="TValue">Type of values in dictionary.</typeparam>
        /// <typeparam name="TSource">The type of the elements in source.</typeparam>
        /// <param name="source">An System.Collections.Generic.IEnumerable<T> whose elements are grouped and transformed to the dictionary.</param>
        /// <param name="keySelector">A function to extract the key for each element.</param>
        /// <param name="valueSelector">A transform function to produce a result element value from each element.</param>
        /// <returns>A dictionary where each key contains list values.</returns>
        public static Dictionary<TKey, List<TValue>> ToListDictionary<TKey, TValue, TSource>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
            => source.GroupBy(keySelector).ToListDictionary(valueSelector);

        /// <summary>
        /// Projects each element of an collection that is an System.Linq.IGrouping<TKey,TElement> where each refeence is dictionary where each key contains list values.
        /// </summary>
        /// <typeparam name="TKey">The key of the System.Linq.IGrouping<TKey,TElement>.</typeparam>
        /// <typeparam name="TSource">Type of collection elements (The type of the elements of the System.Linq.IGrouping<TKey,TElement>).</typeparam>
        /// <typeparam name="TValue">Type of list values.</typeparam>
        /// <param name="groups">A collection of System.Linq.IGrouping<TKey,TElement> to project.</param>
        /// <param name="selector">A transform function to produce a result element value from each element.</param>
        /// <returns>An System.Collections.Generic.IEnumerable<T> whose elements are the result of invoking the transform function on each grouping of System.Linq.IGrouping<TKey,TElement>.</returns>
        public static Dictionary<TKey, List<TValue>> ToListDictionary<TKey, TSource, TValue>(this IEnumerable<IGrouping<TKey, TSource>> groups, Func<TSource, TValue> selector)
            => groups.ToDictionary(g => g.Key, g => g.Select(selector).ToList());

        /// <summary>
        /// Projects each element of an collection that is an System.Linq.IGrouping<TKey,TElement> where each refeence is dictionary where each key contains list values.
        /// </summary>
        /// <typeparam name="TKey">The key of the System.Linq.IGrouping<TKey,TElement></typeparam>
        /// <typeparam name="TValue">Type of collection elements and list values.</typeparam>
        /// <param name="groups">A collection of System.Linq.IGrouping<TKey,TElement> to project.</param>
        /// <returns>An System.Collections.Generic.IEnumerable<T> whose elements are the result of invoking the transform function on each grouping of System.Linq.IGrouping<TKey,TElement>.</returns>
        public static Dictionary<TKey, List<TValue>> ToListDictionary<TKey, TValue>(this IEnumerable<IGrouping<TKey, TValue>> groups)
            => groups.ToDictionary(g => g.Key, g => g.ToList());

        #endregion

        #region ToDictionary

        /// <summary>
        /// Creates a <see cref="Dictionary{TKey, TValue}"/> from an <see cref="IEnumerable{T}"/> according to a specified key selector function and a overwrite selector.
        /// </summary>
        /// <typeparam name="TKey">The type of key of dictionary.</typeparam>
        /// <typeparam name="TValue">The type of value of dictionary.</typeparam>
        /// <param name="source">An <see cref="IEnumerable{T}"/> since its elements provide the keys.</param>
        /// <param name="keySelector">A function to extract the key for each element.</param>
        /// <param name="overwriteSelector">Predicate function that easy resolve overwrite of already exists key. Method's parameters are a key, already added value and new value. This function returns true if need to overwrite value in dictionary, and false if need to skip.</param>
        /// <returns>A <see cref="Dictionary{TKey, TValue}"/> that contains values of type TValue selected from the <see cref="IEnumerable{T}"/>.</returns>
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<TValue> source, Func<TValue, TKey> keySelector, Func<TKey, TValue, TValue, bool> overwriteSelector)
            => source.ToDictionary(keySelector, x => x, overwriteSelector);

        /// <summary>
        /// Creates a <see cref="Dictionary{TKey,TValue}"/> from an <see cref="IEnumerable{T}"/> according to specified key selector and element selector functions and a overwrite selector.
        /// </summary>
        /// <typeparam name="TKey">The type of key of dictionary.</typeparam>
        /// <typeparam name="TValue">The type of value of dictionary.</typeparam>
        /// <typeparam name="TSource">The type of the elements of <see cref="IEnumerable{T}"/>.</typeparam>
        /// <param name="source">An <see cref="IEnumerable{T}"/> to create a <see cref="Dictionary{TKey,TValue}"/> from.</param>
        /// <param name="keySelector">A function to extract a key from each element.</param>
        /// <param name="valueSelector">A transform function to produce a result element value from each element.</param>
        /// <param name="overwriteSelector">Predicate function that easy resolve overwrite of already exists key. Method's parameters are a key, already added value and new value. This function returns true if need to overwrite value in dictionary, and false if need to skip.</param>
        /// <returns>A Dictionary<TKey,TElement> that contains values of type TElement selected from the <see cref="IEnumerable{T}"/>.</returns>
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue, TSource>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector, Func<TKey, TValue, TValue, bool> overwriteSelector)
        {
            // A capacity is preset only when source is an ICollection; other sequences start at
            // zero capacity and grow.
            var result = new Dictionary<TKey, TValue>((source as ICollection<TSource>)?.Count ?? 0);

            foreach (var item in source)
            {
                var key = keySelector(item);
                var value = valueSelector(item);
                // The first value for a key is always stored; a later duplicate replaces it only
                // if overwriteSelector returns true for key, stored value and new value.
                if (!result.TryGetValue(key, out var ov) || overwriteSelector(key, ov, value))
                    result[key] = value;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Concatenates the members of the collection, using the specified separator between each member.
        /// </summary>
        /// <typeparam name="T">The type of the members of values to concatenate.</typeparam>
        /// <param name="collection">A collection that contains the objects to concatenate.</param>
        /// <param name="separator">The string to use as a separator.</param>
        /// <returns>A string that consists of the members in <paramref name="collection"/> delimited by the separator string. If <c>collection</c> has no members, the method returns <see cref="string.Empty"/>.</returns>
        public static string StringJoin<T>(this IEnumerable<T> collection, string separator)
            => string.Join(separator, collection);

        /// <summary>
        /// Concatenates the members of the collection, using the specified separator between each member.
        /// </summary>
        /// <typeparam name="T">The type of the members of values to concatenate.</typeparam>
        /// <param name="collection">A collection that contains the objects to concatenate.</param>
        /// <param name="separator">The character to use as a separator.</param>
        /// <returns>A string that consists of the members in <paramref name="collection"/> delimited by the separator string. If <c>collection</c> has no members, the method returns <see cref="string.Empty"/>.</returns>
        public static string StringJoin<T>(this IEnumerable<T> collection, char separator)
            => string.Join(separator, collection);

        /// <summary>
        /// Removes all null items from the specified collection.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the input sequences.</typeparam>
        /// <param name="collection">A collection with items.</param>
        /// <returns>An System.Collections.Generic.IEnumerable<T> that contains filtered items of specified collection.</returns>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> collection)
            => collection.Where(x => x != null);

        /// <summary>
        /// Invokes the specified action for each element of the specified collection.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the input sequences.</typeparam>
        /// <param name="collection">A collection of items.</param>
        /// <param name="action"><see cref="Action{T}"/> to invoke for each element.</param>
        /// <returns>An System.Collections.Generic.IEnumerable<T> in which line the action of the specified collection is invoked for each element.</returns>
        public static IEnumerable<T> Modify<T>(this IEnumerable<T> collection, Action<T> action)
            => collection.Select(x => { action(x); return x; });

        /// <summary>
        /// Filters a sequence of values based on a predicate.
        /// </summary>
        /// <typeparam name="TSource">The type of the elements of the input sequences.</typeparam>
        /// <param name="source">An System.Collections.Generic.IEnumerable<T> to filter.</param>
        /// <param name="shouldApply">Whether to use predicate.</param>
        /// <param name="predicate">A function to test each element for a condition.</param>
        /// <returns>An parameter System.Collections.Generic.IEnumerable<T> that contains elements from the input sequence that satisfy the condition.</returns>
        public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, bool shouldApply, Func<TSource, bool> predicate)
            => shouldApply ? source.Where(predicate) : source;

        /// <summary>
        /// Filters a sequence of values based on a predicate.
        /// </summary>
        /// <typeparam name="TSource">The type of the elements of the input sequences.</typeparam>
        /// <param name="source">An System.Collections.Generic.IEnumerable<T> to filter.</param>
        /// <param name="shouldApply">Whether to use predicate.</param>
        /// <param name="predicate">An expression tree to filter each element.</param>
        /// <returns>An parameter System.Collections.Generic.IEnumerable<T> that contains elements from the input sequence that satisfy the condition.</returns>
        public static IQueryable<TSource> Where<TSource>(this IQueryable<TSource> source, bool shouldApply, System.Linq.Expressions.Expression<Func<TSource, bool>> predicate)
            => shouldApply ? source.Where(predicate) : source;

        /// <summary>
        /// Dispatches the enumerable by action into a single sequence.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the input sequences.</typeparam>
        /// <param name="collection">The enumerable to use apply action.</param>
        /// <param name="action"><see cref="Action{T, TResult}"/> to apply to input <paramref name="collection"/>.</param>
        /// <returns>An System.Collections.Generic.IEnumerable<T> that contains altered elements of first sequence by function action.</returns>
        public static IEnumerable<T> Apply<T>(this IEnumerable<T> collection, Func<IEnumerable<T>, IEnumerable<T>> action)
            => action(collection);

        /// <summary>
        /// Dispatches the enumerable by action into a single sequence.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the input sequences.</typeparam>
        /// <param name="collection">The enumerable to use apply action.</param>
        /// <param name="action">An expression tree to apply to input <paramref name="collection"/>.</param>
        /// <returns>An System.Linq.IQueryable that contains altered elements of first sequence by function action.</returns>
        public static IQueryable<T> Apply<T>(this IQueryable<T> collection, Func<IQueryable<T>, IQueryable<T>> action)
            => action(collection);

        /// <summary>
        /// Queryable helper to get specified page.
        /// </summary>
        /// <typeparam name="T">Type of <see cref="IQueryable"/> element.</typeparam>
        /// <param name="collection">Source collection.</param>
        /// <param name="pageSize">Requested page size, which defines count of records to return.</param>
        /// <param name="pageNumber">Page number where zero (0) is the first page.</param>
        /// <returns>Filtered query result.</returns>
        public static IQueryable<T> Page<T>(this IQueryable<T> collection, int pageSize, int pageNumber)
            => collection.Skip((pageSize * pageNumber)).Take(pageSize);

        /// <summary>
        /// Update specified dictionary by given enumerable values.
        /// </summary>
        /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
        /// <typeparam name="TValue">The type of the dictionary values.</typeparam>
        /// <param name="dict">The dictionary to update.</param>
        /// <param name="update">The enumerable of <see cref="KeyValuePair{TKey,TValue}"/> values to update.</param>
        public static void Update<TKey, TValue>(this IDictionary<TKey, TValue> dict, IEnumerable<KeyValuePair<TKey, TValue>> update)
        {
            // Existing keys are overwritten and new keys added; for duplicate keys in update, the
            // last value wins.
            foreach (var (key, value) in update)
                dict[key] = value;
        }

        /// <summary>
        /// Returns an existing value or add and returns new.
        /// </summary>
        /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
        /// <typeparam name="TValue">The type of the dictionary values.</typeparam>
        /// <param name="dict">The dictionary to update.</param>
        /// <param name="key">The key of existing or add value</param>
        /// <param name="defaultFabric">Default value fabric.</param>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> defaultFabric)
        {
            // The factory runs only on a miss; on a hit it is never called.
            if (!dict.TryGetValue(key, out var value))
            {
                value = defaultFabric();
                dict.Add(key, value);
            }
            return value;
        }

        /// <summary>
        /// Filters a sequence of values based on a predicate.
        /// </summary>
        /// <typeparam name="T">Type of collection item.</typeparam>
        /// <param name="collection">A collection of items.</param>
        /// <param name="predicate">A function to test each element for a condition.</param>
        /// <returns>An System.Collections.Generic.IEnumerable<T> that contains elements from the input sequence that do not satisfy the condition.</returns>
        public static IEnumerable<T> WhereNot<T>(this IEnumerable<T> collection, Func<T, bool> predicate)
            => collection.Where(x => !predicate(x));
    }
}
