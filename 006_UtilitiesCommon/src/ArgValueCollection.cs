/*
 * Stores the parsed arguments through ToReadOnlyCollection and looks them up by name. Each lookup
 * scans in order with StringExtensions.OrdinalIgnoreCaseEquals and stops at the first match, so
 * with duplicate names the earliest argument wins.
 */
using System.Collections;
using Utilities.Common.Extensions;
using System;
using System.Collections.Generic;
using StringExtensions = Utilities.Common.Extensions.StringExtensions;
using EnumerableExtensions = Utilities.Common.Extensions.EnumerableExtensions;

namespace Utilities.Common
{
    public sealed class ArgValueCollection : IReadOnlyCollection<ArgValue>
    {
        private readonly IReadOnlyCollection<ArgValue> _source;


        public ArgValueCollection(IEnumerable<ArgValue> source)
        {
            _source = source.ToReadOnlyCollection();
        }


        public int Count => _source.Count;

        public IEnumerator<ArgValue> GetEnumerator() => _source.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _source.GetEnumerator();

        /// <summary>
        /// Returns null both when no argument matches and when the match has no value; use Contains
        /// or TryGetValue to tell these apart.
        /// </summary>
        public string this[string name] => !TryGetValue(name, out ArgValue value)
                                            ? null
                                            : value.Value;


        public bool TryGetValue(string name, out ArgValue value, bool ignorePreffix = true)
        {
            value = null;

            bool result = false;

            // A null or empty name returns false without scanning.
            if (!string.IsNullOrEmpty(name))
            {
                // With ignorePreffix, leading dashes are trimmed from the query and it is compared
                // with Name, so "-v", "--v" and "v" all match. Otherwise the query is compared, as
                // given, with FullName, which includes the prefix.
                string cleanName = ignorePreffix ? name.TrimStart('-') : name;

                using var enumerator = _source.GetEnumerator();
                while (value == null && enumerator.MoveNext())
                {
                    if (StringExtensions.OrdinalIgnoreCaseEquals(cleanName, ignorePreffix ? enumerator.Current.Name : enumerator.Current.FullName, false))
                    {
                        value = enumerator.Current;
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <param name="name">Could be with "-" symbol or not. Is a case insensitively argument name.</param>
        /// <returns>True only if <see cref="ArgValueCollection"/> contains sorted value by <paramref name="name"/>, otherwise false.</returns>
        public bool Contains(string name)
        {
            bool result = false;

            if (!string.IsNullOrEmpty(name))
            {
                // This lookup is always dash-insensitive, the same as TryGetValue with its default
                // ignorePreffix.
                string cleanName = name.TrimStart('-');

                using var enumerator = _source.GetEnumerator();
                ArgValue scanValue = null;
                while (scanValue == null && enumerator.MoveNext())
                {
                    if (StringExtensions.OrdinalIgnoreCaseEquals(cleanName, enumerator.Current.Name, false))
                    {
                        scanValue = enumerator.Current;
                        result = true;
                    }
                }
            }

            return result;
        }
    }
}
