/*
 * Lets code reuse objects instead of allocating new ones. Default<T> hands out one shared pool per
 * type, AllocateAndClear takes a freed item or makes a new one, and ClearAndFree puts an item
 * back. Only a StringBuilder has its contents reset; any other item returns with its old state.
 */
using System.Collections.Concurrent;
using System.Text;

namespace Utilities.Common.ObjectPools
{
    public static class SharedPools
    {
        /// <summary>
        /// One pool per type for the whole process.
        /// </summary>
        public static ObjectPool<T> Default<T>() where T : class, new() => DefaultPool<T>.Instance;

        /// <summary>
        /// The static readonly field of this nested generic class gives each T its own instance,
        /// made once by the runtime.
        /// </summary>
        private static class DefaultPool<T> where T : class, new()
        {
            public static readonly ObjectPool<T> Instance = new();
        }
    }

    public sealed class ObjectPool<T> where T : class, new()
    {
        private readonly ConcurrentBag<T> _items = new();

        public T AllocateAndClear()
        {
            var item = _items.TryTake(out var pooled) ? pooled : new T();
            Clear(item);
            return item;
        }

        public void ClearAndFree(T item)
        {
            if (item is null)
                return;

            Clear(item);
            _items.Add(item);
        }

        private static void Clear(T item)
        {
            if (item is StringBuilder builder)
                builder.Clear();
        }
    }
}
