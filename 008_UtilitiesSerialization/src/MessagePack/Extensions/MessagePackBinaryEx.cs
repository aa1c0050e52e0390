/*
 * Finds a value inside a MessagePack payload by path without moving the caller's reader.
 * CreatePeekPropertyReader follows a dot-separated path of map keys and bracketed array indexes,
 * throws when a step cannot be followed, and returns a copy positioned at the found value.
 * PathExists walks a sequence of segments on a copy and answers true or false, with
 * TryNavigateToPath choosing TryNavigateMap or TryNavigateArray from the type of the next value.
 * Both move forward by reading headers and skipping sibling values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MessagePack;

namespace Utilities.Serialization.MessagePack.Extensions
{
    public static class MessagePackBinaryEx
    {
        public static MessagePackReader CreatePeekPropertyReader(this ref MessagePackReader reader, string propertyPath)
        {
            // An extension value at the start is rejected before any navigation.
            if (reader.NextMessagePackType == MessagePackType.Extension)
            {
                throw new InvalidOperationException("unsupported data format");
            }

            var peekReader = reader.CreatePeekReader();
            // For "items.[2].name" the reader enters key items, skips two array elements, then
            // enters key name.
            var paths = propertyPath.Split('.');
            for (int searchIndex = 0; searchIndex < paths.Length; searchIndex++)
            {
                var path = paths[searchIndex];
                int value;
                if (path[0] == '[' && path[path.Length - 1] == ']')
                {
                    var arrayIndexStr = path;
                    // A bracketed segment whose inside is not an integer falls through and is
                    // looked up as a map key.
                    if (int.TryParse(arrayIndexStr.Substring(1, arrayIndexStr.Length - 2), out value))
                    {
                        if (peekReader.NextMessagePackType != MessagePackType.Array)
                        {
                            throw new InvalidOperationException($"Can't find property \"{string.Join(".", paths.Take(searchIndex + 1))}\" because type of object on offset {peekReader.Position} is not Array type.");
                        }

                        var count = peekReader.ReadArrayHeader();
                        if (value >= count)
                        {
                            throw new InvalidOperationException("Can't find property \"" + string.Join(".", paths.Take(searchIndex + 1)) + "\".");
                        }

                        // Skipping index elements leaves the reader on the element itself, e.g.
                        // [2] skips elements 0 and 1.
                        for (var i = 0; i < value; i++)
                        {
                            peekReader.Skip();
                        }

                        continue;
                    }
                }

                if (peekReader.NextMessagePackType != MessagePackType.Map)
                {
                    throw new InvalidOperationException($"Can't find property \"{string.Join(".", paths.Take(searchIndex + 1))}\" because type of object on offset {peekReader.Position} is not Map type.");
                }

                var count1 = peekReader.ReadMapHeader();
                var key = string.Empty;
                var i1 = 0;
                // Keys are compared ordinally; each non-matching key's value is skipped so the
                // next read lands on the next key.
                while (i1 < count1 && (key = peekReader.ReadString()) != path)
                {
                    peekReader.Skip();
                    i1++;
                }

                // Exhausting the map throws; on a match the reader already sits at that key's
                // value for the next segment.
                if (i1 == count1 && !(key?.Equals(path, StringComparison.Ordinal) == true))
                {
                    throw new InvalidOperationException("Can't find property \"" +
                                                        string.Join(".", paths.Take(searchIndex + 1)) + "\".");
                }
            }

            return peekReader;
        }

        /// <summary>
        /// Quickly Navigates to key (do not throws exceptions)
        /// </summary>
        public static bool PathExists(this ref MessagePackReader reader, IEnumerable<string> path)
        {
            // Copying the struct reader keeps the caller's position unchanged whatever the
            // outcome.
            var read = reader;
            return TryNavigateToPath(ref read, path);
        }

        private static bool TryNavigateToPath(ref MessagePackReader reader, IEnumerable<string> path)
        {
            foreach (var segment in path)
            {
                // A segment's meaning comes from the data: an array makes it an index, a map makes
                // it a key; any other value before the path ends gives false, and an empty path
                // gives true.
                var type = reader.NextMessagePackType;
                switch (type)
                {
                    case MessagePackType.Array:
                    {
                        if (!TryNavigateArray(ref reader, segment))
                        {
                            return false;
                        }

                        break;
                    }
                    case MessagePackType.Map:
                    {
                        if (!TryNavigateMap(ref reader, segment))
                        {
                            return false;
                        }

                        break;
                    }
                    default:
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static bool TryNavigateMap(ref MessagePackReader reader, string key)
        {
            var count = reader.ReadMapHeader();
            for (int i = 0; i < count; ++i)
            {
                // On a match the reader is left at the value; with no match the whole map has been
                // consumed.
                string currentKey = reader.ReadString();
                if (currentKey == key)
                {
                    return true;
                }

                reader.Skip();
            }

            return false;
        }

        private static bool TryNavigateArray(ref MessagePackReader reader, string segment)
        {
            // Indexes here are bare numbers such as "2", without the brackets
            // CreatePeekPropertyReader expects; negative or non-numeric ones fail.
            if (!int.TryParse(segment, out var index) || index < 0)
            {
                return false;
            }

            var count = reader.ReadArrayHeader();
            if (index >= count)
            {
                return false;
            }

            for (int i = 0; i < index; ++i)
            {
                reader.Skip();
            }

            return true;
        }
    }
}
