namespace Repository.LiteDB.Entities
{
    /// <summary>
    /// A stored row that converts back to the object it was made from.
    /// </summary>
    internal interface IConvertableEntity<out T>
    {
        T ToObject();
    }
}
