namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Тип репозитария.
    /// </summary>
    public enum RepositoryType : byte
    {
        /// <summary>
        /// Не выбран.
        /// </summary>
        None = 0b_0000_0000,

        /// <summary>
        /// The values are written as bits, yet the enum has no [Flags] attribute. None is 0.
        /// </summary>
        Git = 0b_0000_0001,

        TFS = 0b_0000_0010
    }
}
