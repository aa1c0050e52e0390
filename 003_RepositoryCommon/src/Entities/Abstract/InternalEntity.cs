namespace Repository.Common.Entities.Abstract
{
    /// <summary>
    /// Base storage shape: a key of type TKey plus a single payload of type TData.
    /// </summary>
    public abstract class InternalEntity<TKey, TData>
    {
        /// <summary>
        /// ID сущности
        /// </summary>
        public TKey Id { get; set; }

        /// <summary>
        /// Данные сущности (любой класс или значимый тип)
        /// </summary>
        public TData Data { get; set; }
    }
}
