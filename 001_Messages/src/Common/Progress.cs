/*
 * An immutable progress report pairing an optional stage label and sub-stage label with a byte
 * value. MessagePack serializes it under keys 0 to 2, and Json.NET builds it through the
 * three-argument constructor. Every shorter constructor forwards to that one, so labels are always
 * trimmed and a missing label stays null. Equality and the hash code both use Value and the two
 * labels.
 */
using System;
using MessagePack;
using AI.Common;
using Utilities.Common.Extensions;

namespace Messages.Common
{
    [MessagePackObject]
    public readonly struct Progress : IEquatable<Progress>
    {
        [MessagePack.SerializationConstructorAttribute]
        [Newtonsoft.Json.JsonConstructorAttribute]
        public Progress(string stage, string subStage, byte value)
        {
            // Trimming here, with null passing through, means labels that differ only by
            // surrounding whitespace are stored identically.
            Stage = stage?.Trim();
            SubStage = subStage?.Trim();
            Value = value;
        }

        public Progress(string stage, byte value) : this(stage, null, value)
        {
        }

        public Progress(string stage) : this(stage, null, 0)
        {
        }

        public Progress(byte value) : this(null, null, value)
        {
        }

        [Key(0)]
        public string Stage { get; }

        [Key(1)]
        public string SubStage { get; }

        [Key(2)]
        public byte Value { get; }

        public static bool operator ==(Progress a, Progress b) => a.Equals(b);

        public static bool operator !=(Progress a, Progress b) => !(a == b);

        public override int GetHashCode()
        {
            var hashCode = new AI.Common.HashCode(-1919218630);
            hashCode = hashCode.Add(Value);
            hashCode = hashCode.AddText(Stage, null);
            hashCode = hashCode.AddText(SubStage, null);
            return (int)hashCode;
        }

        public override bool Equals(object obj) => obj is Progress r && Equals(r);

        public bool Equals(Progress other)
        {
            // Value must match exactly, and both labels are compared through the OrdinalEquals
            // extension with its flag set.
            return Value == other.Value
                && Stage.OrdinalEquals(other.Stage, true)
                && SubStage.OrdinalEquals(other.SubStage, true);
        }

        public override string ToString()
        {
            // Builds "Stage SubStage Value" and skips empty labels, so ("Scan", null, 40) gives
            // "Scan 40". The pooled builder is returned only after its string has been taken.
            var sb = Utilities.Common.StringBuilderPool.Allocate();
            if (!string.IsNullOrEmpty(Stage))
            {
                sb.Append(Stage);
                sb.Append(' ');
            }
            if (!string.IsNullOrEmpty(SubStage))
            {
                sb.Append(SubStage);
                sb.Append(' ');
            }
            sb.Append(Value);
            var result = sb.ToString();
            Utilities.Common.StringBuilderPool.ReturnAndFree(sb);
            return result;
        }
    }
}
