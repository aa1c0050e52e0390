/*
 * Reports scan progress as a stage, an optional substage text and an integer value, compared by
 * all three fields. HaveValue decides per stage and substage whether a report counts as having a
 * value.
 */
using System;
using System.Runtime.CompilerServices;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using AI.Domain.Scan.Enums;


namespace Messages.DataContracts
{
    public static class ScanProgressExtensions
    {
        /// <summary>
        /// True for Initialize, Scan, Finalize and Autocheck. VFSSetup is true unless the substage
        /// is exactly "Project Preparation". Precheck is true unless the substage is one of the two
        /// dependency-download names. Every other stage, such as Done, Failed or Aborted, gives
        /// false. For example, (Precheck, "DownloadingDependencies") gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HaveValue(this ScanProgress scanProgress)
        {
            var result = false;

            switch (scanProgress.Stage)
            {
                case Stage.VFSSetup:
                    // String comparison is ordinal and case-sensitive, and a null substage gives
                    // true.
                    if (scanProgress.SubStage != "Project Preparation")
                    {
                        result = true;
                    }
                    break;
                case Stage.Initialize:
                    result = true;
                    break;
                case Stage.Precheck:
                    switch (scanProgress.SubStage)
                    {
                        case "DownloadingDependencies":
                        case "DependenciesDownloading":
                            break;
                        default:
                            result = true;
                            break;
                    }
                    break;
                case Stage.Scan:
                case Stage.Finalize:
                case Stage.Autocheck:
                    result = true;
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// A value type. default(ScanProgress) has the default Stage, a null SubStage and a Value of 0.
    /// </summary>
    [MessagePackObject]
    public struct ScanProgress : IEquatable<ScanProgress>
    {
        [JsonConstructor, SerializationConstructor]
        public ScanProgress(Stage stage, string subStage, int value)
        {
            Stage = stage;
            SubStage = subStage;
            Value = value;
        }

        public ScanProgress(Stage stage, int value) : this(stage, null, value)
        { }

        public ScanProgress(Stage stage) : this(stage, null, 0)
        { }

        [Key(0),JsonConverter(typeof(StringEnumConverter))]
        public Stage Stage { get; }

        [Key(1)]
        public string SubStage { get; }

        [Key(2)]
        public int Value { get; }

        /// <summary>
        /// Each read builds a new value with a null SubStage and a Value of 0, so comparing against
        /// it uses the field-wise Equals.
        /// </summary>
        [IgnoreMember]
        public static ScanProgress Initialize => new ScanProgress(Stage.Initialize);

        [IgnoreMember]
        public static ScanProgress Done => new ScanProgress(Stage.Done);

        [IgnoreMember]
        public static ScanProgress Failed => new ScanProgress(Stage.Failed);

        [IgnoreMember]
        public static ScanProgress Aborted => new ScanProgress(Stage.Aborted);
        

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator ==(ScanProgress a, ScanProgress b) => a.Equals(b);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator !=(ScanProgress a, ScanProgress b) => !(a == b);

        /// <summary>
        /// Hashes the same three fields that Equals compares, with SubStage hashed ordinally to
        /// match the ordinal string comparison.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override int GetHashCode()
        {
            var hashCode = new AI.Common.HashCode(1837830969);
            hashCode = hashCode.Add((int)Stage);
            hashCode = hashCode.Add(Value);
            return (int)hashCode.Add(SubStage, StringComparer.Ordinal);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override bool Equals(object obj) => obj is ScanProgress o && Equals(o);

        /// <summary>
        /// SubStage uses string ==, which is ordinal. A null substage equals only another null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(ScanProgress other) => (Stage == other.Stage) && (Value == other.Value) && (SubStage == other.SubStage);
    }
}
