using System;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;

namespace Utilities.Common.Extensions
{
    /// <summary>
    /// Extensions to <see cref="EventHandler"/> type.
    /// </summary>
    public static class EventHandlerExtensions
    {
        #region EventHandler

        /// <summary>
        /// Invokes given event handler on given sender with empty <see cref="EventArgs"/>.
        /// </summary>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        public static void Invoke(this EventHandler handler, object sender)
            => handler.Invoke(sender, EventArgs.Empty);

        /// <summary>
        /// Invokes given event handler on given sender with empty <see cref="EventArgs"/>.
        /// </summary>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        public static Task InvokeAsync(this AsyncEventHandler handler, object sender)
            => handler.InvokeAsync(sender, EventArgs.Empty);

        /// <summary>
        /// Tries to invoke given event handler on given sender with empty <see cref="EventArgs"/>.
        /// </summary>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        public static void SafeInvoke(this EventHandler handler, object sender)
        {
            // Without this check a null handler, meaning no subscribers, would throw
            // NullReferenceException.
            if (handler != null)
                handler.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Tries to invoke given event handler on given sender with empty <see cref="EventArgs"/>.
        /// </summary>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        public static Task SafeInvokeAsync(this AsyncEventHandler handler, object sender)
            => handler != null ? handler.InvokeAsync(sender, EventArgs.Empty) : Task.CompletedTask;

        /// <summary>
        /// Tries to invokes given event handler on given sender with given <see cref="EventArgs"/>.
        /// </summary>
        /// <typeparam name="T">The type of T is a custom <see cref="EventArgs"/>.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="args">The custom <see cref="EventArgs"/> to provode to event handler invoking.</param>
        public static void SafeInvoke<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            // Null means no subscribers, and in that case nothing is raised.
            if (handler != null)
                handler.Invoke(sender, args);
        }

        /// <summary>
        /// Tries to invokes given event handler on given sender with given <see cref="EventArgs"/>.
        /// </summary>
        /// <typeparam name="T">The type of T is a custom <see cref="EventArgs"/>.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="args">The custom <see cref="EventArgs"/> to provode to event handler invoking.</param>
        public static Task SafeInvokeAsync<T>(this AsyncEventHandler<T> handler, object sender, T args) where T : EventArgs
            => handler != null ? handler.InvokeAsync(sender, args) : Task.CompletedTask;

        #endregion

        #region EventArgs<T>

        /// <summary>
        /// Invokes given <see cref="EventArgs{T}"/> event handler on given sender with given argument.
        /// </summary>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="argument">Value of argument to provode to event handler invoking.</param>
        public static void Invoke<T>(this EventHandler<EventArgs<T>> handler, object sender, T argument)
            => handler.Invoke(sender, new EventArgs<T>(argument));

        /// <summary>
        /// Invokes given <see cref="EventArgs{T}"/> event handler on given sender with given argument.
        /// </summary>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="argument">Value of argument to provode to event handler invoking.</param>
        public static Task InvokeAsync<T>(this AsyncEventHandler<EventArgs<T>> handler, object sender, T argument)
            => handler.InvokeAsync(sender, new EventArgs<T>(argument));

        #endregion

        #region ReadOnlyEventArgs<T>

        /// <summary>
        /// Invokes given <see cref="EventArgs{T}"/> event handler on given sender with given argument.
        /// </summary>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="argument">Value of argument to provode to event handler invoking.</param>
        public static void Invoke<T>(this EventHandler<ReadOnlyEventArgs<T>> handler, object sender, T argument)
            => handler.Invoke(sender, new ReadOnlyEventArgs<T>(argument));

        /// <summary>
        /// Invokes given <see cref="EventArgs{T}"/> event handler on given sender with given argument.
        /// </summary>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="argument">Value of argument to provode to event handler invoking.</param>
        public static Task InvokeAsync<T>(this AsyncEventHandler<ReadOnlyEventArgs<T>> handler, object sender, T argument)
            => handler.InvokeAsync(sender, new ReadOnlyEventArgs<T>(argument));

        #endregion

        #region EventArgs<T>

        /// <summary>
        /// Tries to invoke given <see cref="EventArgs{T}"/> event handler on given sender with given argument.
        /// </summary>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="argument">Value of argument to provode to event handler invoking.</param>
        public static void SafeInvoke<T>(this EventHandler<EventArgs<T>> handler, object sender, T argument)
        {
            // The argument is converted to the event args type by the call below, so it depends on
            // a conversion from T to EventArgs of T that is not in this file.
            if (handler != null)
                handler.Invoke(sender, argument);
        }

        /// <summary>
        /// Tries to invoke given <see cref="EventArgs{T}"/> event handler on given sender with given argument.
        /// </summary>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="argument">Value of argument to provode to event handler invoking.</param>
        public static Task SafeInvokeAsync<T>(this AsyncEventHandler<EventArgs<T>> handler, object sender, T argument)
            => handler != null ? handler.InvokeAsync(sender, argument) : Task.CompletedTask;

        #endregion

        #region ReadOnlyEventArgs<T>

        /// <summary>
        /// Tries to invoke given <see cref="EventArgs{T}"/> event handler on given sender with given argument.
        /// </summary>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="argument">Value of argument to provode to event handler invoking.</param>
        public static void SafeInvoke<T>(this EventHandler<ReadOnlyEventArgs<T>> handler, object sender, T argument)
        {
            // As in the EventArgs overload, the raw argument is passed on and relies on a
            // conversion to ReadOnlyEventArgs of T.
            if (handler != null)
                handler.Invoke(sender, argument);
        }

        /// <summary>
        /// Tries to invoke given <see cref="EventArgs{T}"/> event handler on given sender with given argument.
        /// </summary>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <param name="handler">The event handler to invoke.</param>
        /// <param name="sender">The invoker sender of event hanlder.</param>
        /// <param name="argument">Value of argument to provode to event handler invoking.</param>
        public static Task SafeInvokeAsync<T>(this AsyncEventHandler<ReadOnlyEventArgs<T>> handler, object sender, T argument)
            => handler != null ? handler.InvokeAsync(sender, argument) : Task.CompletedTask;

        #endregion
    }
}
