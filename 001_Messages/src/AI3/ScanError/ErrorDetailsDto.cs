namespace Messages.AI3.ScanError
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MessagePack;

    [MessagePackObject]
    public abstract class ErrorDetailsDto
    {
        static ErrorDetailsDto()
        {
            Type thisType = typeof(ErrorDetailsDto);

            // Every concrete subclass in this assembly gets a name key, with a trailing "Dto"
            // removed, so FooDto maps to "Foo". Two classes that reduce to the same name make
            // ToDictionary throw, which fails type initialization.
            SealedHeirs = thisType.Assembly.GetTypes()
                .Where(x => x.IsClass && !x.IsAbstract && x.IsSubclassOf(thisType))
                .ToDictionary(
                    x => x.Name.EndsWith("Dto") ? x.Name[0..^3] : x.Name,
                    x => x);
        }

        /// <summary>
        /// Gets all sealed types that inherit from this class along with their string name encodings.
        /// </summary>
        public static IReadOnlyDictionary<string, Type> SealedHeirs { get; }
    }
}
