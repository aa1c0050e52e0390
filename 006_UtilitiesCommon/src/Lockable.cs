using System.Runtime.CompilerServices;

namespace Utilities.Common
{
    /// <summary>
    /// Provides a wrapper of type <typeparamref name="T"/> and a synchronization object for this instance.
    /// </summary>
    /// <typeparam name="T">The object type to wrap.</typeparam>
    public sealed class Lockable<T> where T : class
    {
        private readonly object _sync;


        /// <summary>
        /// Initializes a new instance of <see cref="Lockable{T}"/>
        /// </summary>
        /// <param name="instance"></param>
        public Lockable(T instance)
        {
            Instance = instance;
            // The lock object is fixed at construction, so replacing Instance keeps the same lock.
            _sync = new object();
        }


        /// <summary>
        /// Lockable instance.
        /// </summary>
        public T Instance { get; set; }

        /// <summary>
        /// Syncronization (lock) object.
        /// </summary>
        public object Sync => _sync;


        /// <summary>
        /// Defines an implicit conversion of a <see cref="Lockable{T}"/> to an instance of type <see cref="T"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator T(Lockable<T> lockable) => lockable.Instance;


        /// <summary>
        /// Defines an explicit conversion of an object of type <see cref="T"/> to an object of type <see cref="Lockable{T}"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator Lockable<T>(T instance) => new(instance);
    }
}
