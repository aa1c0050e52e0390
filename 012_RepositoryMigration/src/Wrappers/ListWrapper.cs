using Repository.Common.Entities.Abstract;

namespace Repository.Migration.Wrappers;

/// <summary>
/// Holds a payload that is a MessagePack or JSON array as an editable list.
/// </summary>
public abstract class ListWrapper<TEntity, TDataType> : WrapperBase<TEntity, List<object>, TDataType>
    where TEntity : InternalEntity<Guid, TDataType>, new()
{
    /// <summary>
    /// Exposes the unpacked items so version steps can change them.
    /// </summary>
    public List<object> Data { get => _data; set => _data = value; }

    protected ListWrapper(TEntity entity) : base(entity)
    {
    }
}
