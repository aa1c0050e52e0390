/*
 * Holds a template validation outcome: an error flag, false by default, and the messages.
 */
using System.Collections.Generic;

namespace Messages.DataContracts.Common;

public class TemplateValidationResult
{
    public bool HasErrors { get; set; } = false;
    public IReadOnlyCollection<string> Messages { get; set; }
}
