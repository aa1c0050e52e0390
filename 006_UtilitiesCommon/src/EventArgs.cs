/*
 * Event argument classes carrying one value of type T. EventArgs<T> lets handlers replace the
 * value, while ReadOnlyEventArgs<T> is set only by its constructor.
 */
using System;

namespace Utilities.Common
{
    public class EventArgs<T> : EventArgs
    {
        public T Parameter { get; set; }

        public EventArgs(T input)
        {
            Parameter = input;
        }
    }

    public class ReadOnlyEventArgs<T> : EventArgs
    {
        public T Parameter { get; private set; }

        public ReadOnlyEventArgs(T input)
        {
            Parameter = input;
        }
    }
}
