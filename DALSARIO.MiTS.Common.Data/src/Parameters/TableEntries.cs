/*
 * Defines a table entry that pairs an enum value with a symbol string, plus a variant that adds a
 * visibility flag. Each class implements IMESSerializable explicitly with its own version number.
 * The derived class reimplements the interface, so calls through the interface on a TableEntry
 * reach its own Serialize and Deserialize, which handle the flag.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

using System;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public abstract class TableEntryBase<T> : ObservableObject, IMESSerializable
		where T : Enum
	{
		public T Content { get => Get<T>(); set => Set(value); }
		public string Symbol { get => Get<string>(); set => Set(value); }

		#region Implementation of IMESSerializable
		uint IMESSerializable.Version => 1;
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(Content);
			writer.Write(Symbol);
		}
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			Content = reader.ReadEnum<T>();
			Symbol = reader.ReadString();
		}
		#endregion
	}

	public class TableEntry<T> : TableEntryBase<T>, IMESSerializable
		where T : Enum
	{
		public bool IsVisible { get => Get<bool>(); set => Set(value); }

		#region Implementation of IMESSerializable
		uint IMESSerializable.Version => 2;
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(IsVisible);
		}
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			// Version 1 data stores Content and Symbol ahead of the flag, so they are read here.
			// From version 2 on, this level reads only the flag.
			if (version == 1)
			{
				Content = reader.ReadEnum<T>();
				Symbol = reader.ReadString();
				IsVisible = reader.ReadBoolean();
				return;
			}
			IsVisible = reader.ReadBoolean();
		}
		#endregion
	}
}
