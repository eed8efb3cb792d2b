/*
 * Keeps one rainfall-location object for each of two MSMA editions and tracks which one is
 * Current. When serialized, each location stores its site as an index into the matching
 * FC4UrbanCentre list and looks the entry up again on load, so stored data depends on that list
 * keeping its order. MSMA2Location also carries editable fitting coefficients seeded from the
 * site's table for a chosen ARI.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.DraNet.Data.Parameters
{
	public class Locations : ObservableObject, IMESSerializable
	{
		public MSMA1Location MSMA1
		{
			get { return Get<MSMA1Location>(); }
			set
			{
				Set(value);
				// Replacing the object through this setter also makes it Current; in-place
				// deserialization does not go through here.
				Current = value;
			}
		}

		public MSMA2Location MSMA2
		{
			get { return Get<MSMA2Location>(); }
			set
			{
				Set(value);
				Current = value;
			}
		}

		public Locations()
		{
			MSMA1 = new MSMA1Location();
			RaisePropertyChanged(nameof(MSMA1));
			// The MSMA1 assignment above briefly made MSMA1 Current; this line leaves MSMA2 as the
			// starting Current.
			Current = MSMA2 = new MSMA2Location();
			RaisePropertyChanged(nameof(MSMA2));
		}

		public ILocation Current
		{
			get { return Get<ILocation>(); }
			set { Set(value); }
		}

		/// <summary>
		/// The getter returns null; the property exists to carry the Delegator attributes naming
		/// the MSMA1.Location and MSMA2.Location paths.
		/// </summary>
		[Delegator(new string[] { nameof(MSMA1), nameof(MSMA1Location.Location) })]
		[Delegator(new string[] { nameof(MSMA2), nameof(MSMA2Location.Location) })]
		public object LocationMonitor { get { return null; } }

		#region IMESSerializable Implementation
		uint IMESSerializable.Version => 1;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(MSMA1);
			writer.Write(MSMA2);
			writer.Write(Current);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			// Both locations are read into the existing objects, so their setters do not run and
			// Current comes only from the third stored value.
			reader.ReadObject(MSMA1);
			reader.ReadObject(MSMA2);
			Current = reader.ReadObject<ILocation>();
		}
		#endregion
	}

	public class MSMA1Location : ObservableObject, ILocation
	{
		public MSMA1Location()
		{
			Location = PondCAD.Engine.IDF.FC4UrbanCentre.Instance.List[0];
		}

		public PondCAD.Engine.IDF.FCDetail Location
		{
			get { return Get<PondCAD.Engine.IDF.FCDetail>(); }
			set { Set(value); }
		}

		public override string ToString()
		{
			return Location.ToString();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is MSMA1Location location))
				return false;

			return Location.Equals(location.Location);
		}

		public override int GetHashCode()
		{
			return Location.GetHashCode();
		}

		#region IMESSerializable Implementation
		uint IMESSerializable.Version => 1;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			// Writes the position of Location in the list rather than the entry itself; for
			// example, the fourth entry is written as 3.
			writer.Write(PondCAD.Engine.IDF.FC4UrbanCentre.Instance.List.IndexOf(Location));
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			// Version 0 data holds no index, so the first entry set by the constructor stays.
			if (version == 0)
				return;

			Location = PondCAD.Engine.IDF.FC4UrbanCentre.Instance.List[reader.ReadInt32()];
		}
		#endregion
	}

	public class MSMA2Location : ObservableObject, ILocation
	{
		public MSMA2Location()
		{
			Location = PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre.Instance.List[0];

			// New instances take the coefficients for the 100-year ARI; ResetFittingCoefficient
			// repeats the same copy for any ARI.
			const PondCAD.Engine.ARIValues ari = PondCAD.Engine.ARIValues.OneHundredYears;

			λ = Location.coef[ari].λ;
			K = Location.coef[ari].K;
			θ = Location.coef[ari].θ;
			ƞ = Location.coef[ari].ƞ;
			CCF = Location.coef[ari].CCF;
		}

		public PondCAD.Engine.IDF_MSMA2.FCDetail Location
		{
			get { return Get<PondCAD.Engine.IDF_MSMA2.FCDetail>(); }
			set { Set(value); }
		}

		/// <summary>
		/// Overwrites all five coefficients, including any user edits, with the current Location's
		/// table values for the given ARI; changing Location on its own does not refresh them.
		/// </summary>
		public void ResetFittingCoefficient(PondCAD.Engine.ARIValues ari)
		{
			λ = Location.coef[ari].λ;
			K = Location.coef[ari].K;
			θ = Location.coef[ari].θ;
			ƞ = Location.coef[ari].ƞ;
			CCF = Location.coef[ari].CCF;
		}

		/// <summary>
		/// Equal only when both share the site and all five coefficients match exactly.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is MSMA2Location location))
				return false;

			return Location.Equals(location.Location)
				&& λ == location.λ
				&& K == location.K
				&& θ == location.θ
				&& ƞ == location.ƞ
				&& CCF == location.CCF;
		}

		public override int GetHashCode()
		{
			return Location.GetHashCode()
				^ λ.GetHashCode()
				^ K.GetHashCode()
				^ θ.GetHashCode()
				^ ƞ.GetHashCode();
		}


		/// <summary>
		/// Fitting Parameter λ
		/// </summary>
		public double λ
		{
			get { return Get<double>(); }
			set { Set(value); }
		}

		/// <summary>
		///  Fitting Parameter K
		/// </summary>
		public double K
		{
			get { return Get<double>(); }
			set { Set(value); }
		}

		/// <summary>
		///  Fitting Parameter θ
		/// </summary>
		public double θ
		{
			get { return Get<double>(); }
			set { Set(value); }
		}

		/// <summary>
		///  Fitting Parameter ƞ
		/// </summary>
		public double ƞ
		{
			get { return Get<double>(); }
			set { Set(value); }
		}

		public double CCF
		{
			get { return Get<double>(); }
			set { Set(value); }
		}

		/// <summary>
		/// Builds a new CoefficientItem from the current five values on every read, so it reflects
		/// any edits made to the properties.
		/// </summary>
		public PondCAD.Engine.IDF_MSMA2.FCDetail.CoefficientItem IDFCoefficient
		{
			get
			{
				return new DALSARIO.PondCAD.Engine.IDF_MSMA2.FCDetail.CoefficientItem(λ, K, θ, ƞ, CCF);
			}
		}

		public override string ToString()
		{
			return Location.ToString();
		}

		#region IMESSerializable Implementation
		uint IMESSerializable.Version => 2;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre.Instance.List.IndexOf(Location));
			writer.Write(λ);
			writer.Write(K);
			writer.Write(θ);
			writer.Write(ƞ);
			writer.Write(CCF);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			if (version == 0)
				return;

			Location = PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre.Instance.List[reader.ReadInt32()];
			λ = reader.ReadDouble();
			K = reader.ReadDouble();
			θ = reader.ReadDouble();
			ƞ = reader.ReadDouble();
			// Version 1 data stops before CCF, which keeps the value already held.
			if (version == 1)
				return;

			CCF = reader.ReadDouble();
		}
		#endregion
	}
}
