using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    /// <summary>
    /// Represents an component that is part of a schedule of road width, e.g. median kerb inner and outer offsets.
    /// </summary>
    public interface IRoadOffsetEntry : IMESSerializable
	{ 
		/// <summary>
		/// The <see cref="RoadOffsetItem"/> associated to this <see cref="IRoadOffsetEntry"/>.
		/// </summary>
		RoadOffsetItem Item { get; }

		/// <summary>
		/// Removes this entry from the road width schedule.
		/// </summary>
		void Remove();

		#region Public Methods

		/// <summary>
		/// Determines whether this entry can be moved inwards.
		/// </summary>
		bool CanMoveIn { get; }

		/// <summary>
		/// Shifts this entry inwards.
		/// <remarks>This can only be performed if <see cref="CanMoveIn"/> is true.</remarks>
		/// </summary>
		void MoveIn();

        /// <summary>
        /// Determines whether this entry can be moved outwards.
        /// </summary>
        bool CanMoveOut { get; }

        /// <summary>
        /// Shifts this entry outwards.
        /// <remarks>This can only be performed if <see cref="CanMoveOut"/> is true.</remarks>
        /// </summary>
        void MoveOut();
		#endregion
	}

	/// <summary>
	/// Represents an component that is part of a schedule of road width, e.g. median kerb inner and outer offsets.
	/// </summary>
	/// <typeparam name="T">The type of item held in this entry.</typeparam>
	public interface IRoadOffsetEntry<T> : IRoadOffsetEntry, IMESSerializable where T : RoadOffsetItem
	{
		/// <summary>
		/// Provide a way of setting the entry directly from an existing instance.
		/// </summary>
		/// <param name="item">The <see cref="RoadOffsetItem"/> to set.</param>
		void SetEntry(T item);
	}

	/// <summary>
	/// Represents a road width entry that is a part of a void in a road.
	/// </summary>
	public interface InnerEntry : IRoadOffsetEntry, IMESSerializable
	{
		/// <summary>
		/// A forward (non-serializing) reference to the associated <see cref="OuterEntry"/>.
		/// </summary>
		OuterEntry Outer { get; set; }
	}

	/// <summary>
	/// Represents a road width entry that is a part of a widening in a road.
	/// </summary>
	public interface OuterEntry : IRoadOffsetEntry, IMESSerializable
	{
		/// <summary>
		/// A forward (non-serializing) reference to the associated <see cref="InnerEntry"/>.
		/// </summary>
		InnerEntry Inner { get; set; }
	}
}
