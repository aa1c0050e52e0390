/*
 * Follows a dotted path of map keys and bracketed array indexes, such as "items.[2].name", through
 * a MessagePack value. It returns a reader positioned at the value found there and leaves the
 * caller's reader where it was. A "[n]" part skips n array elements. Any other part scans map keys
 * and skips the value after each key that doesn't match. A part that can't be followed throws
 * InvalidOperationException naming the path up to that part.
 */
using System;
using System.Buffers.Binary;
using System.Linq;
using System.Runtime.CompilerServices;
using MessagePack;
using static MessagePack.MessagePackRange;

namespace Messages.Extensions
{
    public static class MessagePackBinaryEx
    {
        public static MessagePackReader CreatePeekPropertyReader(ref this MessagePackReader reader, string propertyPath)
        {
            if (reader.NextMessagePackType == MessagePackType.Extension)
            {
                throw new InvalidOperationException("unsupported data format");
            }

            // All reads go through this copy, so the caller's reader keeps its position.
            var readerCopy = reader.CreatePeekReader();
            var pathParts = propertyPath.Split('.');
            for (var i = 0; i < pathParts.Length; i++)
            {
                var part = pathParts[i];
                if (part[0] == '[' && part[part.Length - 1] == ']' && int.TryParse(part[1..(part.Length - 1)], out var arrIndex))
                {
                    if (readerCopy.NextMessagePackType != MessagePackType.Array)
                    {
                        throw new InvalidOperationException($"Can't find property \"{string.Join(".", pathParts.Take(i + 1))}\" because type of object on offset {readerCopy.Position} is not Array type.");
                    }

                    var arrLength = readerCopy.ReadArrayHeader();
                    if (arrIndex >= arrLength)
                    {
                        throw new InvalidOperationException($"Can't find property \"{string.Join(".", pathParts.Take(i + 1))}\".");
                    }

                    // The header read leaves the reader on element 0, so "[2]" on a 3-element
                    // array skips two values and stops on the third.
                    for (int j = 0; j < arrIndex; j++)
                    {
                        readerCopy.Skip();
                    }
                }
                else
                {
                    if (readerCopy.NextMessagePackType != MessagePackType.Map)
                    {
                        throw new InvalidOperationException($"Can't find property \"{string.Join(".", pathParts.Take(i + 1))}\" because type of object on offset {readerCopy.Position} is not Map type.");
                    }

                    var length = readerCopy.ReadMapHeader();
                    var key = string.Empty;
                    var j = 0;
                    // On a match the loop exits with the reader already on that key's value; !=
                    // compares the strings ordinally.
                    while ((j < length) && (key = readerCopy.ReadString()) != part)
                    {
                        readerCopy.Skip();
                        j++;
                    }

                    // j equals length only when no key matched, which includes an empty map.
                    if (j == length && !key.Equals(part, StringComparison.Ordinal))
                    {
                        throw new InvalidOperationException($"Can't find property \"{string.Join(".", pathParts.Take(i + 1))}\".");
                    }
                }
            }

            return readerCopy;
        }
    }
}
