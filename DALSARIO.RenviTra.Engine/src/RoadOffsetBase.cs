/*
 * Models a road lane across the alignment in two ways. RoadOffsetBase holds one offset plus a
 * string-keyed bag of doubles, where the start and end chainages also live, and chains to a Ref
 * lane so that Width and TotalOffset add up outward through that chain. RoadOffsetBaseEx instead
 * holds an ordered list of RoadOffsetValue sub rows, each covering a chainage range with a start
 * and end offset that can taper linearly or along a cubic curve. Its sub row editors copy each
 * changed boundary onto the adjacent sub row. Every binary format writes a version int first, and
 * reading dispatches on it; the derived classes at the end fix the Type that the getter reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine {
	/// <summary>
	/// Base class for a lane from inner to outer
	/// </summary>
	/// <remarks>
	/// This class will be used in the main application in 2 different places
	/// 1. In the road window: every new roadway must have at least one of this type
	/// 2. Road window tree 
	/// </remarks>
	/// <seealso cref="IRoadOffset"/>
	public abstract class RoadOffsetBase : IRoadOffset, IMESCopy<RoadOffsetBase>, IMESSerialize {
		/// <summary>
		/// Constant for the property start chainage
		/// </summary>
		public static readonly string StartChainageProp = "StartChainage";
		/// <summary>
		/// Constant for the property end chainage
		/// </summary>
		public static readonly string EndChainageProp = "EndChainage";

		#region Lane Types
		/// <summary>
		/// Constant for the carriageway lane type
		/// </summary>
		public static readonly string CarriageWayID = "carriageway";
		/// <summary>
		/// Constant for the shoulder lane type
		/// </summary>
		public static readonly string ShoulderID = "shoulder";
		/// <summary>
		/// Constant for the median lane type
		/// </summary>
		public static readonly string MedianID = "median";
		/// <summary>
		/// Constant for the misc lane type
		/// </summary>
		public static readonly string MiscID = "misc";
		#endregion

		/// <summary>
		/// Gets an enumerator of string containing the lane types that is supported
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<string> GetSupportedLaneTypes() {
			// Yielded lazily in this fixed order; these lowercase ids differ in case from the ones
			// RoadOffsetBaseEx yields, so the two sets compare as unequal strings.
			yield return CarriageWayID;
			yield return ShoulderID;
			yield return MedianID;
			yield return MiscID;
		}

		/// <summary>
		/// Returns a short description of this lane type
		/// </summary>
		/// <returns></returns>
		public abstract string GetTypeDescription();

		/// <summary>
		/// The variable number of parameters that is used by the lane
		/// </summary>
		protected Dictionary<string, double> _properties = new Dictionary<string, double>();

		/// <summary>
		/// For serialization
		/// </summary>
		protected int serializeVersion = 2;

		/// <summary>
		/// The chainage keys are not in _properties yet, so reading StartChainage or EndChainage
		/// before setting it throws KeyNotFoundException.
		/// </summary>
		protected RoadOffsetBase() {
			Type = ID = string.Empty;
		}

		public RoadOffsetBase( string id ) {
			ID = id;
			Type = string.Empty;
		}

		public virtual string ID { get; set; }

		public virtual double Offset { get; set; }

		/// <summary>
		/// Stored in the property bag under StartChainageProp, so it is written and read with the
		/// bag and shows up in Properties.
		/// </summary>
		public virtual double StartChainage {
			get { return GetProperty( StartChainageProp ); }
			set { SetProperty( StartChainageProp, value ); }
		}

		public virtual double EndChainage {
			get { return GetProperty( EndChainageProp ); }
			set { SetProperty( EndChainageProp, value ); }
		}

		public IRoadOffset Ref { get; set; }

		/// <summary>
		/// The lane type
		/// </summary>
		public virtual string Type { get; set; }

		/// <summary>
		/// Recurses along Ref until a null Ref, summing absolute offsets; for example Offset -3.5
		/// over a Ref of offset 3 with no Ref of its own gives 6.5.
		/// </summary>
		public virtual double Width() {
			if ( Ref == null ) {
				return Math.Abs( Offset );
			}
			return Math.Abs( Offset ) + Ref.Width();
		}

		/// <summary>
		/// Provide the total offset including parent
		/// </summary>
		/// <returns>offset including parent</returns>
		public double TotalOffset() {
			if ( Ref == null ) {
				return Offset;
			}
			// The parent width takes the sign of this offset so the result stays on this lane's
			// side: Offset -2 over a parent of width 3.5 gives -5.5; an Offset of 0 gives 0
			// whatever the parent width.
			return Offset + Math.Sign( Offset ) * Ref.Width(); // not enough to just Ref.Width, especially for the start point
		}

		/// <summary>
		/// Local offset relative to the chainage of the reference line
		/// </summary>
		/// <param name="chainage"></param>
		/// <returns></returns>
		public virtual double LocalOffset( double chainage ) {
			// The base lane has no chainage-dependent offset; derived lanes may override this.
			return 0;
		}

		/// <summary>
		/// A duplicate ID is reported by throwing, never by returning false; IDs are compared with
		/// case-sensitive string equality.
		/// </summary>
		public virtual bool ValidatePreAdd( IRoadOffsets collections ) {
			foreach ( IRoadOffset offs in collections ) {
				if ( offs.ID == ID ) {
					throw new RoadOffsetDuplicateIDValidationError();
				}
			}
			return true;
		}

		#region Variable Parameters Lists
		/// <summary>
		/// A missing key throws instead of returning a default, so callers must set a property
		/// before reading it.
		/// </summary>
		public double GetProperty( string key ) {
			if ( !_properties.ContainsKey( key ) ) {
				throw new KeyNotFoundException();
			}
			return _properties[ key ];
		}

		/// <summary>
		/// Adds the key or overwrites its value.
		/// </summary>
		public void SetProperty( string key, double value ) {
			_properties[ key ] = value;
		}

		/// <summary>
		/// Returns the live dictionary, so changes made through it change this lane and what
		/// Serialize writes.
		/// </summary>
		public IDictionary<string, double> Properties {
			get { return _properties; }
		}
		#endregion 

		#region Serialization
		/// <summary>
		/// Layout: version int, ID, Offset, Type, property count, then key and value pairs; Ref is
		/// not written.
		/// </summary>
		public virtual void Serialize( BinaryWriter writer ) {

			writer.Write( serializeVersion );
			writer.Write( ID );
			writer.Write( Offset );
			writer.Write( Type ); // new in v2
			writer.Write(_properties.Count);
			foreach (var pair in _properties) {
				writer.Write(pair.Key);
				writer.Write(pair.Value);
			}
		}

		// This one is here only for keeping consistency
		protected int readVersion( BinaryReader reader ) {
			return reader.ReadInt32();
		}

		public void Deserialize( BinaryReader reader ) {
			var v = readVersion( reader );
			Deserialize( reader, v );
		}

		protected virtual void Deserialize( BinaryReader reader, int version ) {
			// For any version other than 1 or 2 only the version int has been consumed and the
			// lane keeps its current values.
			switch ( version ) {
				case 1:
					Deserialize1( reader );
					break;
				case 2:
					Deserialize2( reader );
					break;
			}
		}

		/// <summary>
		/// The version 1 layout has no Type, so Type keeps whatever value it had before reading.
		/// </summary>
		private void Deserialize1( BinaryReader reader ) {
			ID = reader.ReadString();
			Offset = reader.ReadDouble();

			int n = reader.ReadInt32();
			// Cleared first so that properties from before the read do not survive; a key repeated
			// in the stream makes Add throw.
			_properties.Clear();
			for ( int idx = 0; idx < n; idx++ ) {
				string key = reader.ReadString();
				double val = reader.ReadDouble();
				_properties.Add( key, val );
			}
		}

		private void Deserialize2( BinaryReader reader ) {
			ID = reader.ReadString();
			Offset = reader.ReadDouble();
			Type = reader.ReadString(); // new in v2

			int n = reader.ReadInt32();
			_properties.Clear();
			for ( int idx = 0; idx < n; idx++ ) {
				string key = reader.ReadString();
				double val = reader.ReadDouble();
				_properties.Add( key, val );
			}

		}
		#endregion Serialization

		public void CopyTo( RoadOffsetBase target ) {
			Copy.CopyObject( this, target );
		}
		public void CopyFrom( RoadOffsetBase source ) {
			Copy.CopyObject( source, this );
		}
	}

	/// <summary>
	/// Sub rows are meant to lie in chainage order, end to end; First and Last supply the overall
	/// start, end and first offsets.
	/// </summary>
	public abstract class RoadOffsetBaseEx
		: IEnumerable<RoadOffsetBaseEx.RoadOffsetValue>, IMESCopy<RoadOffsetBaseEx>, IMESSerialize
	{
		public static readonly string MedianID = "Median";
		public static readonly string CarriageWayID = "Carriageway";
		public static readonly string ShoulderID = "Shoulder";
		public static readonly string VergeID = "Verge";
		public static readonly string DrainReserveID = "Drain Reserve";

		public static IEnumerable<string> GetSupportedLaneTypes()
		{
			yield return CarriageWayID;
			yield return ShoulderID;
			yield return MedianID;
			yield return VergeID;
			yield return DrainReserveID;
		}

		public virtual string ID { get; set; }

		public virtual string Type { get; set; }

		/// <summary>
		/// Chains to the parameterless constructor so ID and Type are empty before Deserialize
		/// runs; that call is virtual, so a derived override runs before the derived constructor
		/// body.
		/// </summary>
		protected RoadOffsetBaseEx( BinaryReader reader ) : this()
		{
			Deserialize( reader );
		}

		protected List<RoadOffsetValue> offsets = new List<RoadOffsetValue>();
		protected int serializeVersion = 1;

		/// <summary>
		/// Leaves the sub row list empty; members that call First or Last throw
		/// InvalidOperationException until sub rows arrive through Deserialize or
		/// SerializationHelper.
		/// </summary>
		protected RoadOffsetBaseEx()
		{
			Type = ID = string.Empty;
		}

		/// <summary>
		/// Starts with a single untapered sub row from chainage 0 to defaultLength with both
		/// offsets 0.
		/// </summary>
		public RoadOffsetBaseEx( string id, double defaultLength )
		{
			ID = id;
			Type = string.Empty;

			offsets.Add(new RoadOffsetValue() { ChainageStart = 0, ChainageEnd = defaultLength } );
		}

		/// <summary>
		/// Measured from the first sub row's start, not from 0: sub rows 20–100 and 100–250 give
		/// 230.
		/// </summary>
		public double Length {
			get {
				double start = offsets.First().ChainageStart;
				return offsets.Last().ChainageEnd - start;
			}
		}

		public double StartChainage {
			get { return offsets.First().ChainageStart; }
		}

		public double EndChainage {
			get { return offsets.Last().ChainageEnd; }
		}

		/// <summary>
		/// Only the first sub row changes; unlike UpdateSubrowWidth, no neighbouring sub row is
		/// adjusted.
		/// </summary>
		public double OffsetStart { // for 1st part only
			get {
				return offsets.First().OffsetStart;
			}
			set {
				offsets.First().OffsetStart = value;
			}
		}

		public double OffsetEnd { // for 1st part only
			get {
				return offsets.First().OffsetEnd;
			}
			set {
				offsets.First().OffsetEnd = value;
			}
		}

		public bool IsTapered {
			get {
				return offsets.Any( x => x.IsTapered );
			}
		}

        /// <summary>
        /// Both ends are inclusive, so at a shared boundary the earlier sub row decides; a chainage
        /// outside every sub row gives false.
        /// </summary>
        public bool IsChainageOnTaperedPart(double ch) {
            foreach (var pair in offsets) {
                if (ch >= pair.ChainageStart && ch <= pair.ChainageEnd) {
                    return pair.IsTapered;
                }
            }
            return false;
        }


		public void Reset( double roadLength ) {
			// Keeps only the first start width. The rebuilt single sub row is untapered, with
			// both ends set to that width.
			double x = offsets.First().OffsetStart;
			// The width was read before clearing; with no sub rows, First throws
			// InvalidOperationException and nothing is reset.
			offsets.Clear();
			offsets.Add( new RoadOffsetValue { ChainageStart = 0, ChainageEnd = roadLength, OffsetStart=x, OffsetEnd=x } );
		}

        public void UpdateRoadLength( double len )
		{
			// clamp length
			if ( offsets.Count > 1 ) { // metric: can be 2 or 3
				// trim invalid parts
				while ( offsets.Count > 0 ) {
					// Sub rows 0–100, 100–200 and 200–300 with len 150: the third is removed and
					// the second becomes 100–150. If every sub row starts beyond len, the loop
					// empties the list.
					if ( offsets.Last().ChainageStart > len ) {
						offsets.Remove( offsets.Last() );
					} else {
						offsets.Last().ChainageEnd = len;
						break;
					}
				}
			} else { // actually, 1 or 0
				// Only the end moves, even if len is below that sub row's start; with no sub rows,
				// Last throws.
				offsets.Last().ChainageEnd = len;
			}


		}

		public int SubrowCount {
			get {
				return offsets.Count;
			}
		}

		/// <summary>
		/// The setter replaces the sub row without touching its neighbours' chainages or offsets.
		/// </summary>
		public RoadOffsetValue this[int idx] {
			get {
				return offsets[ idx ];
			}
			set {
				offsets[ idx ] = value;
			}
		}

		/// <summary>
		/// Add another sub row, will duplicate from last sub row
		/// </summary>
		public void AddSubrow() {
			// The new sub row is a clone of the last one, covering the same chainage range, so its
			// chainages must then be set, for example with UpdateSubrowChainage.
			RoadOffsetValue src = offsets.Last();
			offsets.Add( src.Clone() as RoadOffsetValue );
		}

		/// <summary>
		/// Every copy is cloned from the same last sub row; n of zero or less adds nothing.
		/// </summary>
		public void AddSubrow( int n ) {
			RoadOffsetValue src = offsets.Last();

			for ( int idx = 0; idx < n; idx++ ) {
				offsets.Add( src.Clone() as RoadOffsetValue );
			}
		}

		/// <summary>
		/// The neighbours keep their own chainages, so the removed range is not handed to either
		/// side.
		/// </summary>
		public void RemoveSubrow( int index ) {
			if ( !validateIndex( index ) ) {
				throw new IndexOutOfRangeException();
			}
			offsets.RemoveAt( index );
		}

		/// <summary>
		/// Only an end that actually changes is copied to the neighbour: with sub rows 3→3 and 3→5,
		/// UpdateSubrowWidth(1, 4, 5) sets the second start to 4 and the first end to 4, and no
		/// later sub row changes.
		/// </summary>
		public void UpdateSubrowWidth( int index, double wStart, double wEnd ) {
			if ( !validateIndex( index ) ) {
				throw new IndexOutOfRangeException();
			}

			RoadOffsetValue rov = offsets[ index ];
			if ( rov.OffsetStart != wStart ) {
				rov.OffsetStart = wStart;
				// change previous
				if ( validateIndex( index - 1 ) ) {
					offsets[ index - 1 ].OffsetEnd = wStart;
				}
			}
			if ( rov.OffsetEnd != wEnd ) {
				rov.OffsetEnd = wEnd;
				// change next
				if ( validateIndex( index + 1 ) ) {
					offsets[ index + 1 ].OffsetStart = wEnd;
				}
			}
		}

		/// <summary>
		/// Works like UpdateSubrowWidth, keeping the shared chainage boundaries equal between
		/// neighbouring sub rows.
		/// </summary>
		public void UpdateSubrowChainage( int index, double chStart, double chEnd ) {
			if ( !validateIndex( index ) ) {
				throw new IndexOutOfRangeException();
			}

			RoadOffsetValue rov = offsets[ index ];
			if ( rov.ChainageStart != chStart ) {
				rov.ChainageStart = chStart;
				// change previous
				if ( validateIndex( index - 1 ) ) {
					offsets[ index - 1 ].ChainageEnd = chStart;
				}
			}
			if ( rov.ChainageEnd != chEnd ) {
				rov.ChainageEnd = chEnd;
				// change next
				if ( validateIndex( index + 1 ) ) {
					offsets[ index + 1 ].ChainageStart = chEnd;
				}
			}
		}

		private bool validateIndex( int n ) {
			return n >= 0 && n < offsets.Count;
		}

		/// <summary>
		/// Gives the width on each side of the chainage. With sub rows 0–100 at offset 3 and
		/// 100–200 at offset 5: chainage 50 gives 3 and 3, 100 gives 3 then 5, 200 gives 5 and 5
		/// through the last sub row's OffsetEnd. A chainage below the start or beyond the end
		/// matches no sub row and gives 0 and 0, because the clamped value is used only to find the
		/// next sub row.
		/// </summary>
		public void Width( double chainage, out double widthBefore, out double widthAfter ) {
			// assume chainage must be [0..length]

			double clampedChainage = XMath.Clamp( chainage, offsets.First().ChainageStart, offsets.Last().ChainageEnd );

			widthBefore = 0;
			widthAfter = 0;

			for ( int idx = 0; idx < offsets.Count; idx++ ) {
				RoadOffsetValue rov = offsets[ idx ];
				if ( rov.ChainageStart <= chainage && rov.ChainageEnd > chainage ) {
					widthBefore = rov.GetOffsetAt( chainage );
					widthAfter = rov.GetOffsetAt( chainage );
					break;
				}
				if ( rov.ChainageStart < chainage && rov.ChainageEnd == chainage ) {
					widthBefore = rov.GetOffsetAt( chainage );

					RoadOffsetValue rovNext = offsets.FirstOrDefault( o => o.ChainageEnd > clampedChainage );
					if ( rovNext == null ) {
						widthAfter = offsets.Last().OffsetEnd;
					} else {
						widthAfter = rovNext.GetOffsetAt( chainage );
					}
					break;
				}
			}

		}

		#region Serialization
		/// <summary>
		/// Layout: version int, ID, Type, sub row count, then each sub row with its own version
		/// header.
		/// </summary>
		public virtual void Serialize( BinaryWriter writer ) {
			writer.Write(serializeVersion);
			writer.Write(ID);
			writer.Write(Type);
			writer.Write(offsets.Count);
			foreach (var item in offsets) {
				item.Serialize( writer );
			}
		}

		// This one is here only for keeping consistency
		protected int readVersion( BinaryReader reader ) {
			return reader.ReadInt32();
		}

		public void Deserialize( BinaryReader reader ) {
			var v = readVersion( reader );
			Deserialize( reader, v );
		}

		/// <summary>
		/// Any other version consumes only the version int and leaves the lane unchanged.
		/// </summary>
		protected virtual void Deserialize( BinaryReader reader, int version ) {
			if ( version == 1 ) {
				deserialize1( reader );
			}
		}

		private void deserialize1( BinaryReader reader ) {
			ID = reader.ReadString();
			// The stored Type is read and discarded, so Type keeps the value from the constructor
			// or a derived override.
			reader.ReadString();

			int n = reader.ReadInt32();
			offsets.Clear();
			for ( int idx = 0; idx < n; idx++ ) {
				var item = new RoadOffsetValue();
				item.Deserialize( reader );
				offsets.Add( item );
			}
		}
		#endregion Serialization


		public void CopyTo( RoadOffsetBaseEx target ) {
			Copy.CopyObject( this, target );
		}

		public void CopyFrom( RoadOffsetBaseEx source ) {
			Copy.CopyObject( source, this );
		}

		/// <summary>
		/// The parent's sub rows become the given instances themselves, not clones, so later edits
		/// to either are shared.
		/// </summary>
		public static void SerializationHelper( RoadOffsetBaseEx parent, IList<RoadOffsetValue> subrows ) {
			parent.offsets.Clear();
			parent.offsets.AddRange( subrows );
		}

		#region Enumerable
		/// <summary>
		/// Holds the parent through a WeakReference and reads each sub row through the indexer. If
		/// the parent has been collected, parent is null and MoveNext throws
		/// NullReferenceException.
		/// </summary>
		public sealed class RoadOffsetValueEnumerator : IEnumerator<RoadOffsetValue>
		{
			private WeakReference wk = null;

			private RoadOffsetBaseEx parent => wk != null && wk.IsAlive ? wk.Target as RoadOffsetBaseEx : null;

			private int idx = -1;

			internal RoadOffsetValueEnumerator( RoadOffsetBaseEx p ) {
				wk = new WeakReference( p );
			}

			public RoadOffsetValue Current => parent[ idx ];

			public void Dispose() {
			}

			object System.Collections.IEnumerator.Current { get { return parent[ idx ]; } }

			/// <summary>
			/// SubrowCount is read on each call, so sub rows added or removed during enumeration
			/// change how many are visited instead of throwing.
			/// </summary>
			public bool MoveNext() {
				idx++;
				return idx < parent.SubrowCount;
			}

			public void Reset() {
				idx = -1;
			}

		}

		public IEnumerator<RoadOffsetValue> GetEnumerator() {
			return new RoadOffsetValueEnumerator( this );
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion Enumerable

		#region RoadOffsetValue class
		/// <summary>
		/// Sub chainage portion in RoadOffsetBaseEx
		/// </summary>
		public sealed class RoadOffsetValue : ICloneable, IMESCopy<RoadOffsetValue>, IMESSerialize {
			public double OffsetStart;
			public double OffsetEnd;

			public double ChainageStart;
			public double ChainageEnd;

			/// <summary>
			/// Selects the interpolation used by GetOffsetAt; every value other than
			/// CubicReverseCurve is treated as linear.
			/// </summary>
			public CurveOffsetType offsetType;

			public bool UseCubicReverseCurve {
				get {
					return offsetType == CurveOffsetType.CubicReverseCurve;
				}
				set {
					offsetType = value ? CurveOffsetType.CubicReverseCurve : CurveOffsetType.Linear;
				}
			}

			/// <summary>
			/// Exact floating-point comparison, so any difference between the two offsets counts as
			/// a taper.
			/// </summary>
			public bool IsTapered {
				get {
					return OffsetStart != OffsetEnd;
				}
			}

			/// <summary>
			/// Chainage length per unit of offset change: 0–60 with offsets 2→5 gives 60 / 3 = 20;
			/// an untapered sub row gives 0.
			/// </summary>
			public double Ratio {
				get {
					if ( IsTapered ) {
						double diff = Math.Abs( OffsetEnd - OffsetStart );
						if ( diff == 0 ) {
							return 0;
						} else {
							return ( ChainageEnd - ChainageStart ) / diff;
						}
					} else {
						return 0;
					}
				}
			}

			/// <summary>
			/// A helper function to get the offset at corresponding chainage
			/// </summary>
			/// <param name="chainage"></param>
			/// <returns>Offset value at the chainage specified, if the chainage went beyond the range of the parts, will return the first or last value</returns>
			public double GetOffsetAt( double chainage ) {
				// Untapered sub rows return OffsetStart everywhere. Tapered ones return the nearer
				// end offset outside the range, and OffsetStart when the range has zero or
				// negative length. Cubic example: 0–100 with offsets 2→4 at chainage 25 gives 2 +
				// 2·0.0625·2.5 = 2.3125.
				if ( IsTapered ) {
					if ( chainage < ChainageStart ) {
						return OffsetStart;
					} else if ( chainage > ChainageEnd ) {
						return OffsetEnd;
					} else {
						if ( ChainageStart < ChainageEnd ) {
							if ( !UseCubicReverseCurve ) {
								return XMath.LinearInterpolate( ChainageStart, ChainageEnd, OffsetStart, OffsetEnd, chainage );
							} else {
								return OffsetStart + CalcCubicReverseCurve( chainage - ChainageStart, ChainageEnd - ChainageStart, OffsetEnd - OffsetStart );
							}
						}
					}
				}

				return OffsetStart;
			}

			/// <summary>
			/// Computes height·(3t² − 2t³) with t = x / length: 0 at x = 0, height at x = length,
			/// half the height at the midpoint, with zero slope at both ends. A length of 0 divides
			/// by zero, which GetOffsetAt avoids by requiring a positive range.
			/// </summary>
			public static double CalcCubicReverseCurve( double x, double length, double height ) {
				return height * x * x / ( length * length ) * ( 3 - 2 * x / length );
			}

			#region Clone
			/// <summary>
			/// A new instance with all five fields copied, so editing the clone leaves the source
			/// unchanged.
			/// </summary>
			public object Clone() {
				return new RoadOffsetValue {
					ChainageStart = ChainageStart,
					ChainageEnd = ChainageEnd,
					OffsetStart = OffsetStart,
					OffsetEnd = OffsetEnd,
					offsetType = offsetType
				};
			}
			#endregion Clone

			#region Serialization
			/// <summary>
			/// Each sub row carries its own version int, separate from the parent's, then four
			/// doubles and offsetType as an int.
			/// </summary>
			public void Serialize( BinaryWriter writer ) {
				int version = 1;
				writer.Write(version);
				writer.Write(OffsetStart);
				writer.Write(OffsetEnd);
				writer.Write(ChainageStart);
				writer.Write(ChainageEnd);
				writer.Write((int) offsetType);
			}

			// This one is here only for keeping consistency
			private int readVersion( BinaryReader reader ) {
				return reader.ReadInt32();
			}

			public void Deserialize( BinaryReader reader ) {
				var v = readVersion( reader );
				Deserialize( reader, v );
			}

			private void Deserialize( BinaryReader reader, int version ) {
				if ( version == 1 ) {
					deserialize1( reader );
				}
			}

			private void deserialize1( BinaryReader reader ) {
				OffsetStart = reader.ReadDouble();
				OffsetEnd = reader.ReadDouble();
				ChainageStart = reader.ReadDouble();
				ChainageEnd = reader.ReadDouble();
				// The int is cast without a range check, so an unknown value is kept and
				// GetOffsetAt interpolates linearly.
				offsetType = (CurveOffsetType) reader.ReadInt32();
			}
			#endregion Serialization

			public void CopyTo( RoadOffsetValue target ) {
				Copy.CopyObject( this, target );
			}

			public void CopyFrom( RoadOffsetValue source ) {
				Copy.CopyObject( source, this );
			}
		}
		#endregion RoadOffsetValue class
	}

	#region RoadOffset Derived
	/// <summary>
	/// Each derived lane reports its fixed type id from the Type getter; the setter stores into the
	/// base, but that stored value is never returned.
	/// </summary>
	public class CarriageWay2 : RoadOffsetBaseEx {
		/// <summary>
		/// Reads the lane through the base constructor, which runs Deserialize before this
		/// constructor body.
		/// </summary>
		public CarriageWay2( BinaryReader reader ) : base( reader ) {
		}
        public CarriageWay2() { }
		public CarriageWay2( string id, double defaultLength ) : base( id, defaultLength ) {
		}

		public override string Type {
			get {
				return CarriageWayID;
			}
			set {
				base.Type = value;
			}
		}
	}
	public class Shoulder2 : RoadOffsetBaseEx {
		public Shoulder2( BinaryReader reader ) : base( reader ) {
		}
        public Shoulder2() { }
		public Shoulder2( string id, double defaultLength ) : base( id, defaultLength ) {
		}

		public override string Type {
			get {
				return ShoulderID;
			}
			set {
				base.Type = value;
			}
		}
	}
	public class Median2 : RoadOffsetBaseEx {
		public Median2( BinaryReader reader ) : base( reader )
		{
		}
        public Median2() { }
		public Median2( string id, double defaultLength ) : base( id, defaultLength )
		{
		}

		public override string Type {
			get {
				return MedianID;
			}
			set {
				base.Type = value;
			}
		}
	}

	#region Metric Implementations

	public class Verge2 : RoadOffsetBaseEx {
		public Verge2( BinaryReader reader )
			: base( reader ) {
		}
        public Verge2() { }
		public Verge2( string id, double defaultLength )
			: base( id, defaultLength ) {
		}

		public override string Type {
			get {
				return VergeID;
			}
			set {
				base.Type = value;
			}
		}
	}

	public class DrainReserve : RoadOffsetBaseEx {
		public DrainReserve( BinaryReader reader )
			: base( reader ) {
		}
        public DrainReserve() { }
		public DrainReserve( string id, double defaultLength )
			: base( id, defaultLength ) {
		}

		public override string Type {
			get {
				return DrainReserveID;
			}
			set {
				base.Type = value;
			}
		}
	}

	#endregion
	#endregion RoadOffset Derived
}
