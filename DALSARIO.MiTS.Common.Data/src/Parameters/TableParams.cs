/*
 * Builds an entry table for enum T whose defaults are one visible entry per enum value, each
 * labelled with that value's description. This class's own serialization writes nothing and reads
 * the entry list only for version 1 data.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Utilities.Utils;
using System;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public abstract class TableParams<T> : TableParamsBase<T, TableEntry<T>>, IMESSerializable
		where T : Enum
	{
		/// <summary>
		/// Because this is an iterator, each enumeration creates new TableEntry objects. The base
		/// class keeps the sequence and enumerates it again when filling gaps after a load.
		/// </summary>
		private static IEnumerable<TableEntry<T>> DefaultEntries
		{
			get
			{
				var values = EnumUtils.GetValues<T>();
				foreach (var dimType in values)
					yield return new TableEntry<T>
					{
						Content = dimType,
						Symbol = EnumUtils.Description(dimType),
						IsVisible = true,
					};
			}
		}
		public TableParams() : base(DefaultEntries)
		{}

		#region Overrides of Serializable
		#region Implementation of IMESSerializable
		uint IMESSerializable.Version => 2;
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
		}
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			// The finally block returns IsDeserializing to false even when reading throws.
			IsDeserializing = true;
			try
			{
				if (version == 1)
					EntriesDeserializable(reader);
			}
			finally
			{
				IsDeserializing = false;
			}
		}
		#endregion
		#endregion
	}
}
