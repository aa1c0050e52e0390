/*
 * An exception holding a message and a read-only collection of template errors.
 */
using System;
using System.Collections.Generic;

namespace Messages.Exceptions
{
    public class TemplateInvalidException : Exception
    {
        /// <summary>
        /// Supplies an empty list, so Errors is null only if a caller passes or sets null.
        /// </summary>
        public TemplateInvalidException(string message) :
            this(message, new List<string>())
        {
        }

        public TemplateInvalidException(string message, IReadOnlyCollection<string> errors) :
            base(message)
        {
            Errors = errors;
        }

        public IReadOnlyCollection<string> Errors { get; set; }
    }
}
