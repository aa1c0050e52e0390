/*
 * Exception for an invalid template that carries a collection of error strings; the message-only
 * constructor passes an empty list, so Errors starts out non-null.
 */
using System;
using System.Collections.Generic;

namespace AI.Template.Exceptions
{
    public class TemplateInvalidException : Exception
    {
        public IReadOnlyCollection<string> Errors { get; set; }

        public TemplateInvalidException(string message) : this(message, new List<string>())
        {
        }

        public TemplateInvalidException(string message, IReadOnlyCollection<string> errors) : base(message)
        {
            Errors = errors;
        }
    }
}
