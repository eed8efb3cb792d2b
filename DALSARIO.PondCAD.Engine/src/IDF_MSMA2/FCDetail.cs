/*
 * Describes one rainfall location record: its state and location names, its side, its latitude and
 * longitude, and the coefficient sets the IDF formula uses for each ARI. The loader fills
 * instances through the internal setters, and GpsLocation turns the stored radian values into a
 * map point. CoefficientItem carries the four formula constants plus CCF and writes and reads
 * itself with a version number, so data written as version 1, which has no CCF, can still be read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GMap.NET;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.Utilities.Interface;
using DALSARIO.Geometry;

namespace DALSARIO.PondCAD.Engine.IDF_MSMA2
{
	public class FCDetail : IFCDetail
	{
		#region Structs
		/// <summary>
		/// Values are stored as given; the constructor keeps the supplied rad rather than deriving
		/// it from deg, min and sec.
		/// </summary>
		public struct LatitudeItem
		{
			public readonly double deg;
			public readonly double min;
			public readonly double sec;
			public readonly double rad;

			public LatitudeItem(double degV,double minV,double secV,double radV)
			{
				deg = degV;
				min = minV;
				sec = secV;
				rad = radV;

				var dec = deg + min / 60.0 + sec / 3600.0;
				var x=XMath.Deg2Rad(dec);
			}
		
			public double[] ToArray()
			{
				return new double[] { deg, min, sec, rad };
			}

			public double ToDegree()
            {
				return XMath.Rad2Deg(this.rad);
            }
		}

		/// <summary>
		/// Coefficients of the intensity formula in IDFCalculator; λ, K, θ and ƞ are saved in XML
		/// as a, b, c and d.
		/// </summary>
		public struct CoefficientItem:IMESSerialize
        {
			public double λ;
			public double K;
			public double θ;
			public double ƞ;
			public double CCF { get; set; }

			public CoefficientItem(double λ, double K, double θ, double ƞ, double ccf)
			{
				this.λ = λ;
				this.K = K;
				this.θ = θ;
				this.ƞ = ƞ;
				this.CCF = ccf;
			}

			/// <summary>
			/// Version 1 data stops after ƞ and leaves CCF unchanged; any other version number
			/// reads a fifth double as CCF, so Serialize and Deserialize must keep this field
			/// order.
			/// </summary>
			public void Deserialize(System.IO.BinaryReader reader)
			{
				var version = reader.ReadInt32();
				this.λ = reader.ReadDouble();
				this.K = reader.ReadDouble();
				this.θ = reader.ReadDouble();
				this.ƞ = reader.ReadDouble();
				if (version == 1)
					return;
				this.CCF = reader.ReadDouble();
			}

			public bool Equals(CoefficientItem other)
            {
				return Equals(other.λ,other.K,other.θ,other.ƞ, other.CCF);
            }

			public override bool Equals(object obj)
            {
				return obj is CoefficientItem other && Equals(other);
            }

			/// <summary>
			/// Exact double comparison, so values that differ only by rounding are unequal, and a
			/// NaN in any field makes an item unequal even to itself.
			/// </summary>
			public bool Equals(double λOther,double KOther,double θOther, double ƞOther,double ccfOther)
            {
				return this.λ == λOther
					&& this.K == KOther
					&& this.θ == θOther
					&& this.ƞ == ƞOther
					&& this.CCF == ccfOther;
            }
            
			/// <summary>
			/// CCF is left out of the hash, which still agrees with Equals, since equal items have
			/// equal first four fields.
			/// </summary>
			public override int GetHashCode()
            {
				return this.λ.GetHashCode() ^
					this.K.GetHashCode() ^
					this.θ.GetHashCode() ^
					this.ƞ.GetHashCode();
            }

			/// <summary>
			/// Only the case where λ, K, θ and ƞ are all zero counts as invalid; CCF is not
			/// checked.
			/// </summary>
			public bool IsValid()
            {
				return !(this.λ == 0 && this.K == 0 && this.θ == 0 && this.ƞ == 0);
            }

			public void Serialize(System.IO.BinaryWriter writer)
			{
				int version = 2;
				writer.Write(version);
				writer.Write(this.λ);
				writer.Write(this.K);
				writer.Write(this.θ);
				writer.Write(this.ƞ);
				writer.Write(this.CCF); 
			}
		
			/// <summary>
			/// Holds only the four formula constants, in the order λ, K, θ, ƞ, without CCF.
			/// </summary>
			public double[] ToArray()
			{
				return new[] { λ, K, θ, ƞ};
			}

		}

		public struct LongitubeItem
		{
			public readonly double deg;
			public readonly double min;
			public readonly double sec;
			public readonly double rad;
			public LongitubeItem(double degV, double minV, double secV, double radV)
			{
				deg = degV;
				min = minV;
				sec = secV;
				rad = radV;		
				var dec = deg + min / 60.0 + sec / 3600.0;
				var x = XMath.Deg2Rad(dec);
			}

			public double[] ToArray()
			{
				return new double[] { deg, min, sec, rad };
			}

			public double ToDegree()
			{
				return XMath.Rad2Deg(this.rad);
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Starts with an empty coefficient dictionary; the loader adds one entry per ARI, and
		/// IDFCalculator's lookup throws for an ARI that was never added.
		/// </summary>
		public FCDetail()
		{
			coef = new Dictionary<ARIValues, CoefficientItem>();
		}
		#endregion

		#region Public Properties
		public LocationSide Side { get;internal set; }
		public string State { get; internal set; }
		public string Location { get; internal set; }
		/// <summary>
		/// Looked up in the shared table on each read by exact state and location name; it is -1
		/// when this record's names are not found there.
		/// </summary>
		public int LocationIndex => FC4UrbanCentre.Instance.FindIndex(State,Location);

		public Dictionary<ARIValues, CoefficientItem> coef { get; }
		/// <summary>
		/// Built from the rad fields converted to degrees, so deg, min and sec have no effect on
		/// the point.
		/// </summary>
		public PointLatLng GpsLocation { get { return new PointLatLng(this.latitude.ToDegree(), this.longitude.ToDegree()); } }

		internal LatitudeItem latValue;
		public LatitudeItem latitude => latValue;
		/// <summary>
		/// Setter-only, so the loader's object initializer can assign the latitude while outside
		/// code reads it through latitude.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		internal LatitudeItem latValue2
        {
			set
            {
				latValue = value;
            }
        }
		internal LongitubeItem longValue;
		public LongitubeItem longitude => longValue;
		[EditorBrowsable(EditorBrowsableState.Always)]
		internal LongitubeItem longValue2
		{
			set
			{
				longValue = value;
			}
		}
		#endregion
		public override string ToString()
		{
			return DisplayString;
		}

		/// <summary>
		/// State "S" and location "L" show as "S - L"; ToString returns the same text.
		/// </summary>
		public string DisplayString => this.State + " - " + this.Location;
    }
}
