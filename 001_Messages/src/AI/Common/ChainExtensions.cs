using System;

namespace AI.Common
{
    /// <summary>
    /// Small helpers for chaining calls on a value.
    /// </summary>
    public static class ChainExtensions
    {
        /// <summary>
        /// The function's result for a value, the default of the result for null.
        /// </summary>
        public static TResult IfNotNull<T, TResult>(this T value, Func<T, TResult> func) where T : class
        {
            return value == null ? default : func(value);
        }

        /// <summary>
        /// Runs the action on the value and returns the value, so a chain goes on.
        /// </summary>
        public static T Also<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }

        /// <summary>
        /// Runs the action with the argument only when the argument is not null; returns the value.
        /// </summary>
        public static T AlsoIfNotNull<T, TArg>(this T value, TArg argument, Action<T, TArg> action) where TArg : class
        {
            if (argument != null)
                action(value, argument);

            return value;
        }

        /// <summary>
        /// The function's result for the value.
        /// </summary>
        public static TResult Let<T, TResult>(this T value, Func<T, TResult> func)
        {
            return func(value);
        }
    }
}
