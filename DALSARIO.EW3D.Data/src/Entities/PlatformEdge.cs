/*
 * One side of a platform polygon. It stores only its index and asks a point provider for its end
 * points, so its geometry follows the owner's points. It also holds slope settings, a
 * retaining-wall flag and a wall height. It raises PropertyChanged for its own setters, and for
 * changes inside the current slope it raises one wrapped a level deeper.
 */
namespace DALSARIO.EW3D.Data.Entities
{
	using System;
	using System.Diagnostics.Contracts;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using Geometry;
	using Library.Serialization;

	public class PlatformEdge : IMESSerializable
	{
		private SlopeProperties _slope;
		private bool _hasRetainingWall;
		private WallHeight _wallHeight;

		protected PlatformEdge()
		{
			this.WallHeight = new WallHeight();
		}

		public PlatformEdge(int edgeIndex, Func<int, PointD> pointProvider) : 
			this(edgeIndex, pointProvider, SlopeProperties.None.CreateClone())
		{ }

		public PlatformEdge(int edgeIndex, Func<int, PointD> pointProvider, SlopeProperties slopeProperty) : 
			this()
		{
			this.EdgeIndex = edgeIndex;
			this.Slope = slopeProperty;
			this.PointProvider = pointProvider;
		}
		
		public Func<int, PointD> PointProvider { get; set; }

		/// <summary>
		/// Start is point EdgeIndex and End is point EdgeIndex + 1, so the provider must handle the
		/// last index, as EffectivePlatform.GetPoint does by wrapping. A null provider makes these
		/// properties throw.
		/// </summary>
		public PointD Start => this.PointProvider(this.EdgeIndex);

		public PointD End => this.PointProvider(this.EdgeIndex + 1);

		public int EdgeIndex { get; internal set; }

		public double Length => this.Start.Distance(this.End);

		public SlopeProperties Slope
		{
			get
			{
				return _slope;
			}
			set
			{
				// Unsubscribes from the old slope before subscribing to the new one, so a replaced
				// slope stops reporting through this edge.
				if (Slope != null)
				{
					Slope.PropertyChanged -= OnSlopeChanged;
				}
				_slope = value;
				if (Slope != null)
				{
					Slope.PropertyChanged += OnSlopeChanged;
				}
				RaisePropertyChanged();
			}
		}

		public event EventHandler<PlatformChangedEventArgs> PropertyChanged;

		private void OnSlopeChanged(object sender, PropertyChangedEventArgs e)
		{
			this.PropertyChanged?.Invoke(this, new PlatformChangedEventArgs(this, new PlatformChangedEventArgs(sender, e.PropertyName)));
		}

		private void RaisePropertyChanged([CallerMemberName]string property = null)
		{
			PropertyChanged?.Invoke(this, new PlatformChangedEventArgs(this, property));
		}

		public bool HasRetainingWall
		{
			get
			{
				return this._hasRetainingWall;
			}
			set
			{
				this._hasRetainingWall = value;
				RaisePropertyChanged();
			}
		}
		public WallHeight WallHeight
		{
			get
			{
				return this._wallHeight;
			}
			set
			{
				this._wallHeight = value;
				RaisePropertyChanged();
			}
		}
		

		public uint Version => 2;

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(this.EdgeIndex);
			writer.Write(this.HasRetainingWall);
			writer.Write(this.Slope);
			writer.Write(this.WallHeight);
		}

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			this.EdgeIndex = reader.ReadInt32();
			this.HasRetainingWall = reader.ReadBoolean();
			this.Slope = reader.ReadObject<SlopeProperties>();
			// Version 1 streams have no wall height, so WallHeight keeps its current value.
			if (version == 1)
			{
				return;
			}
			this.WallHeight = reader.ReadObject<WallHeight>();
		}
	}
}
