/*
 * Flags: Rejected is bit 0 and Confirmed is bit 1, so both together equal 3.
 */
using System;

namespace Messages.DataContracts.Enums
{
    [Flags]
    public enum PolicyState
    {
        None = 0,

        Rejected = 1 << 0,

        Confirmed = 1 << 1
    }
}
