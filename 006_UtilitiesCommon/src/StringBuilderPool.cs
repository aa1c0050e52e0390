/*
 * Rents and returns StringBuilder instances from the shared default pool. ReturnAndFree captures
 * the text before the builder goes back to the pool.
 */
using System.Text;
using Utilities.Common.ObjectPools;

namespace Utilities.Common;

public static class StringBuilderPool
{
    public static StringBuilder Allocate()
    {
        return SharedPools.Default<StringBuilder>().AllocateAndClear();
    }

    public static void Free(StringBuilder builder)
    {
        SharedPools.Default<StringBuilder>().ClearAndFree(builder);
    }

    public static string ReturnAndFree(StringBuilder builder)
    {
        // Read the text before Free, since afterwards the pool may hand the same builder to
        // another caller.
        var text = builder.ToString();
        Free(builder);
        return text;
    }
}
