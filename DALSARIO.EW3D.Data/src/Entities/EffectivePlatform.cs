/*
 * Models a closed platform outline as a polygon plus one PlatformEdge per vertex, each with its
 * own slope settings. Edges created here read their end points through GetPoint by index, so
 * moving or translating points needs no edge update. Inserting or removing a point must keep edges
 * aligned with points and renumber the later ones. Those methods then raise "Shape" by hand,
 * because the polygon is edited in place rather than through the setter.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using VectorDraw.Render;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.EW3D.Data.Entities
{
	public class EffectivePlatform : ObservableObject, IMESSerializable, IPolygonShape
	{
		private readonly ObservableCollection<PlatformEdge> _edges;

		public EffectivePlatform()
			: this(new PolygonD(), new SlopeProperties() { Direction = SlopeDirection.Out })
		{ }

		public EffectivePlatform(PolygonD shape, SlopeProperties slopeProperties)
		{
			Shape = shape;
			_edges = new ObservableCollection<PlatformEdge>();
			Edges = new ReadOnlyObservableCollection<PlatformEdge>(_edges);
			// The edge count comes from the constructor's shape argument, and each edge gets its
			// own clone of the slope settings.
			_edges.AddRange(GetEdges(() => shape.Select(p => Tuple.Create(p.X, p.Y)), slopeProperties));	
		}

		public PolygonD Shape
		{
			get { return Get<PolygonD>(); }
			// Stores whatever ReturnCounterClockWise returns for the value, so the stored polygon
			// may be ordered differently from the one passed in.
			set { Set<PolygonD>(value.ReturnCounterClockWise()); }
		}
		
		public void BatchTranslation(PointD singleOffset)
		{
			IEnumerable<PointD> pointList = Shape.PointList.Select(pt => pt + singleOffset);
			Shape = new PolygonD(pointList.ToList());
		}
		
		private IEnumerable<PlatformEdge> GetEdges(Func<IEnumerable<Tuple<double, double>>> pointProvider, SlopeProperties properties)
		{
			List<Tuple<double, double>> pointList = pointProvider().ToList();
			for (int i = 0; i < pointList.Count; i++)
			{
				yield return new PlatformEdge(i, GetPoint, properties.CreateClone());
			}
		}

		private PointD GetPoint(int index)
		{
			// Wraps the index so that the last edge closes the polygon: with 4 points, edge 3 ends
			// at index 4 % 4 = 0. An empty shape makes this a division by zero.
			int realIndex = index % this.PointCount;
			return this.Shape.PointList[realIndex];
		}

		public int PointCount => Shape.PCount;

		public void InsertPoint(int index, PointD position)
		{
			Shape.PointList.Insert(index, position);
			// The new edge copies the slope of the edge before it, and index 0 copies edge 0; only
			// the very first edge gets these defaults. Example: inserting at 2 among edges 0 to 3
			// copies edge 1, and the old edges 2 and 3 become 3 and 4.
			SlopeProperties props = _edges.Count == 0 ? new SlopeProperties()
				{
					SlopeOutFillDrain = new NoneDrain(),
					SlopeOutCutDrain = new NoneDrain(),
					SlopeInDrain = new NoneDrain(),
					BermLength = 1500,
					CutMaxHeight = 4570,
					FillMaxHeight = 4570,
					CutRatio = 1.5,
					Direction = SlopeDirection.In,
					FillRatio = 2,
					SlopeInMaxHeight = 4570,
					SlopeInRatio = 2
				} : _edges[Math.Max(0, index - 1)].Slope.CreateClone();

			_edges.Insert(index, new PlatformEdge(index, GetPoint, props));
			foreach (var platform in _edges.Skip(index + 1))
			{
				platform.EdgeIndex++;
			}
			RaisePropertyChanged("Shape");
		}

		public void MovePoint(int index, PointD destination)
		{
			Shape[index] = destination;
			RaisePropertyChanged("Shape");
		}

		public void RemovePoint(int index)
		{
			Shape.RemoveAt(index);
			_edges.RemoveAt(index);
			// After RemoveAt, the edge that followed the removed one now sits at index, so
			// renumbering starts there.
			foreach (PlatformEdge edge in _edges.Skip(index))
			{
				--edge.EdgeIndex;
			}
			RaisePropertyChanged("Shape");
		}

		public string Mark
		{
			get { return Get<string>(); }
			set { Set(value, property: "Mark"); }
		}

		public ReadOnlyObservableCollection<PlatformEdge> Edges { get; }

		public uint Version => 2;

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(this._edges);
			GeometrySerialization.Serialize(writer, this.Shape);
			writer.Write(this.Mark);
		}

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			reader.ReadListIntoCollection(this._edges, null);
			this.Shape = GeometrySerialization.DeserializePolygonD(reader);
			if (version == 1)
			{
				return;
			}
			this.Mark = reader.ReadString();
		}
	}
}
