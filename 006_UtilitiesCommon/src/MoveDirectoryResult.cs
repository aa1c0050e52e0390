/*
 * Value returned by DirectoryHelper.MoveDirectoryAsync: how many files were copied and whether a
 * Break stopped the move. The implicit tuple conversions let that method return (copiedCount,
 * isCancelled) directly, and callers can deconstruct the result.
 */
namespace Utilities.Common
{
    public readonly struct MoveDirectoryResult
    {
        public readonly int Count;
        public readonly bool IsCancelled;


        public MoveDirectoryResult(int count, bool isCancelled)
        {
            Count = count;
            IsCancelled = isCancelled;
        }


        public override bool Equals(object obj) => obj is MoveDirectoryResult other
                                                   && Count == other.Count
                                                   && IsCancelled == other.IsCancelled;

        /// <summary>
        /// Mixes Count and then IsCancelled into a fixed seed, so values that are equal under
        /// Equals always hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 2046616512;
            hashCode = hashCode * -1521134295 + Count.GetHashCode();
            hashCode = hashCode * -1521134295 + IsCancelled.GetHashCode();
            return hashCode;
        }

        public void Deconstruct(out int count, out bool isCancelled)
        {
            count = Count;
            isCancelled = IsCancelled;
        }

        public static implicit operator (int Count, bool IsCancelled)(MoveDirectoryResult value) => (value.Count, value.IsCancelled);

        public static implicit operator MoveDirectoryResult((int Count, bool IsCancelled) value) => new(value.Count, value.IsCancelled);
    }
}
