/*
 * Decodes an entity's Data into a typed value that migration code can change, then encodes it into
 * a new entity. The constructor picks the decoder from the runtime type of Data: a byte array is
 * read as LZ4-compressed MessagePack and a string as JSON. GetEntity instead picks the encoder
 * from TDataType and builds an instance of the entity's original runtime type.
 */
using MessagePack;
using Repository.Common.Entities;
using System;

namespace Repository.Migration.Wrappers
{
	public abstract class WrapperBase<T, TCollection, TDataType> where T : InternalEntity<Guid, TDataType>, new()
	{
		protected TCollection _data;

		public Guid Id { get; set; }

		public bool HasValue { get; }

		protected Type OriginalType { get; private set; }

		public WrapperBase(T entity)
		{
			if (entity != null)
			{
				OriginalType = entity.GetType();
				Id = entity.Id;
				if (entity.Data is byte[] bytes)
				{
					_data = MessagePackSerializer.Deserialize<TCollection>(bytes, MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block));
				}
				else if (entity.Data is string json)
				{
					_data = EntitySerializerJson.Deserialize<TCollection>(json);
				}
				// HasValue is set for any non-null entity, even when Data was neither bytes nor a
				// string and _data stayed at its default.
				HasValue = true;
			}
		}

		public virtual T GetEntity()
		{
			// When no data was decoded, for example from a null entity, this returns null rather
			// than an empty entity.
			if (_data == null)
			{
				return null;
			}

			var entity = (T)Activator.CreateInstance(OriginalType);
			entity.Id = Id;

			entity.Data = (TDataType)SerializeData();
			return entity;
		}

		internal virtual void ChangeData(byte[] data)
		{
			if (data != null)
			{
				_data = MessagePackSerializer.Deserialize<TCollection>(data, MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block));
			}
		}

		internal virtual void ChangeData(string data)
		{
			if (data != null)
			{
				_data = EntitySerializerJson.Deserialize<TCollection>(data);
			}
		}

		protected virtual object SerializeData()
		{
			if (typeof(TDataType) == typeof(byte[]))
			{
				return MessagePackSerializer.Serialize(_data, options: MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block));
			}
			if (typeof(TDataType) == typeof(string))
			{
				return EntitySerializerJson.Serialize(_data);
			}
			return null;
		}
	}
}
