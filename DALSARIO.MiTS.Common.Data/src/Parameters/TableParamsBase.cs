/*
 * Keeps an ordered, observable list of table entries for enum T. Entries exposes it read-only,
 * while every change goes through the private collection. Reorder, MoveUp and MoveDown rearrange
 * that collection. Deserialization reads the saved entries into it, then appends a default entry
 * for each enum value the saved list lacks.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class TableParamsBase<T, U> : ObservableObject, IMESSerializable
		where T : Enum
		where U : TableEntryBase<T>
	{
		private readonly ObservableCollection<U> _entries;
		/// <summary>
		/// This is kept as passed, so a lazy sequence is enumerated again each time it is used.
		/// </summary>
		private readonly IEnumerable<U> _defaults;

		public ReadOnlyObservableCollection<U> Entries { get; private set; }

		public bool IsDeserializing { get => Get<bool>(); protected set => Set(value); }

		#region Constructor
		protected TableParamsBase(IEnumerable<U> entries)
		{
			_defaults = entries;
			_entries = new ObservableCollection<U>(entries);
			Entries = new ReadOnlyObservableCollection<U>(_entries);
			RaisePropertyChanged(nameof(Entries));
		}
		#endregion

		#region Methods
		/// <summary>
		/// Example: entries A, B, C with the order C, A become C, A, B. Entries not named in the
		/// order keep their relative order at the end.
		/// </summary>
		public void Reorder(IEnumerable<T> order)
		{
			List<U> templist = new List<U>();
			foreach (var propertyType in order)
				foreach (var entry in _entries)
					if (entry.Content.Equals(propertyType))
					{
						templist.Add(entry);
						// Breaking right after the removal stops the loop from continuing over the
						// collection it just modified.
						_entries.Remove(entry);
						break;
					}

			foreach (var entry in _entries)
				templist.Add(entry);
			_entries.Clear();
			foreach (var item in templist)
				_entries.Add(item);
		}

		public virtual bool CanMoveUp(U entry) => Entries.IndexOf(entry) > 0;

		public void MoveUp(U entry)
		{
			if (!CanMoveUp(entry)) throw new ArgumentException("Cannot move this entry up.");
			// Example: in A, B, C, moving C up gives index 1. After the removal the list is A, B,
			// and inserting at 1 yields A, C, B.
			var index = Entries.IndexOf(entry) - 1;
			_entries.Remove(entry);
			_entries.Insert(index, entry);
		}

		/// <summary>
		/// The IndexOf test runs first, so Last() is never reached for an entry that is not in the
		/// list, including when the list is empty.
		/// </summary>
		public virtual bool CanMoveDown(U entry) => Entries.IndexOf(entry) >= 0 && entry != Entries.Last();

		public void MoveDown(U entry)
		{
			if (!CanMoveDown(entry)) throw new ArgumentException("Cannot move this entry down.");
			var index = Entries.IndexOf(entry) + 1;
			_entries.Remove(entry);
			_entries.Insert(index, entry);
		}
		#endregion

		#region Overrides of Serializable
		#region Implementation of IMESSerializable
		uint IMESSerializable.Version => 1;
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(Entries.ToList());
		}
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			EntriesDeserializable(reader);
		}

		protected void EntriesDeserializable(IMESDeserializer reader)
		{
			reader.ReadListIntoCollection<U>(_entries);
			// Defaults are matched by Content, so any enum value missing from the loaded data gets
			// a default entry appended at the end.
			foreach (var entry in _defaults)
				if (!_entries.Any(e => Equals(e.Content, entry.Content)))
					_entries.Add(entry);
		}
		#endregion
		#endregion
	}
}
