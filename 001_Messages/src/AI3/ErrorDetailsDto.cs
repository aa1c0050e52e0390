/*
 * Base for the error-detail payloads; its type initializer builds a registry of every concrete
 * subclass in its own assembly, keyed by class name with a trailing "Dto" removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public abstract class ErrorDetailsDto
    {
        public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }

        static ErrorDetailsDto()
        {
            var thisType = typeof(ErrorDetailsDto);
            // Example: SyntaxErrorDto registers as SyntaxError. Two subclasses reducing to the
            // same key make ToDictionary throw, which fails type initialization.
            SealedHeirs = thisType.Assembly.GetTypes()
                .Where(x => x.IsClass && !x.IsAbstract && x.IsSubclassOf(thisType))
                .ToDictionary(
                    x => x.Name.EndsWith("Dto")
                         ? x.Name[..^3]
                         : x.Name,
                    x => x);
        }

        protected ErrorDetailsDto()
        { }
    }
}
