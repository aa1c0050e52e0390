using Repository.Common.Entities.Abstract;

namespace Repository.Migration.Wrappers;

/// <summary>
/// Holds a payload that is a MessagePack or JSON map as an editable dictionary keyed by member name.
/// </summary>
public abstract class DictionaryWrapper<TEntity, TDataType> : WrapperBase<TEntity, Dictionary<string, object>, TDataType>
    where TEntity : InternalEntity<Guid, TDataType>, new()
{
    /// <summary>
    /// Exposes the unpacked members so version steps can change them.
    /// </summary>
    public Dictionary<string, object> Data { get => _data; set => _data = value; }

    protected DictionaryWrapper(TEntity entity) : base(entity)
    {
    }
}
