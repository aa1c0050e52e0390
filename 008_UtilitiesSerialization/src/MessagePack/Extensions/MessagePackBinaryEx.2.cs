/*
 * Finds a value inside MessagePack data by a dotted path without moving the caller's reader: it
 * works on a peek copy and returns that copy positioned at the value. Segments written as [n]
 * index into arrays by skipping n elements. Other segments are map keys matched by ordinal
 * comparison, skipping the value of each key passed over. Wrong types, missing keys and
 * out-of-range indexes throw InvalidOperationException.
 */
using MessagePack;
using System;
using System.Linq;

namespace Utilities.Serialization.MessagePack.Extensions;

public static class MessagePackBinaryEx
{
    public static MessagePackReader CreatePeekPropertyReader(this ref MessagePackReader reader, string propertyPath)
    {
        // Extension values are opaque payloads that cannot be walked as maps or arrays, so they
        // are rejected up front.
        if (reader.NextMessagePackType == MessagePackType.Extension)
            throw new InvalidOperationException("unsupported data format");
        MessagePackReader peekReader = reader.CreatePeekReader();
        for (int i = 0; i < propertyPath.Split('.').Length; i++)
        {
            // Example: for "items.[1].name", the first step finds the key items, this array step
            // skips one element, and the next map step finds name.
            if (propertyPath.Split('.')[i][0] == '[' && propertyPath.Split('.')[i][^1] == ']' &&
                int.TryParse(s: propertyPath.Split('.')[i][1..^1], out int result))
            {
                if (peekReader.NextMessagePackType != MessagePackType.Array)
                    throw new InvalidOperationException($"Can't find property \"{string.Join(".", propertyPath.Split('.').Take(i + 1))}\" because type of object on offset {peekReader.Position} is not Array type.");
                int num = peekReader.ReadArrayHeader();
                if (result >= num)
                    throw new InvalidOperationException("Can't find property \"" + string.Join(".", propertyPath.Split('.').Take(i + 1)) + "\".");
                for (int j = 0; j < result; j++)
                    peekReader.Skip();
            }
            else
            {
                if (peekReader.NextMessagePackType != MessagePackType.Map)
                    throw new InvalidOperationException($"Can't find property \"{string.Join(".", propertyPath.Split('.').Take(i + 1))}\" because type of object on offset {peekReader.Position} is not Map type.");
                int num = peekReader.ReadMapHeader();
                string strA = string.Empty;
                int index = 0;
                while (index < num && (strA = peekReader.ReadString()) != propertyPath.Split('.')[i])
                {
                    peekReader.Skip();
                    ++index;
                }
                // A matching key stops the loop with the reader on its value, so index reaches num
                // only when no key matched.
                if (index == num && !(strA?.Equals(propertyPath.Split('.')[i], StringComparison.Ordinal) == true))
                    throw new InvalidOperationException("Can't find property \"" + string.Join(".", propertyPath.Split('.').Take(i + 1)) + "\".");
            }
        }
        return peekReader;
    }
}
