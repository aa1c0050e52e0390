/*
 * Holds one address of the black-box white or black list, compared and hashed by its Address text
 * alone.
 */
using System;
using MessagePack;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace AI.Domain.ScanSettings.BlackBox
{
    /// <summary>
    /// An address on the black-box scanner's white or black list.
    /// </summary>
    [MessagePackObject]
    public sealed class BlackBoxAddress : IEquatable<BlackBoxAddress>
    {
        [Key("address")]
        public string Address { get; set; }

        /// <summary>
        /// Equality reads only Address, the same single field GetHashCode adds, so equal addresses
        /// also hash alike.
        /// </summary>
        public bool Equals(BlackBoxAddress other) => other != null && Address.OrdinalEquals(other.Address);

        public override bool Equals(object obj) => obj is BlackBoxAddress other && Equals(other);

        public override int GetHashCode() => new HashCode(1172371397).AddText(Address);
    }
}
