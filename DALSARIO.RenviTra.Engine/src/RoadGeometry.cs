using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.RenviTra.Engine {
	/// <summary>
	/// A class for handling repeatable extraction of <see cref="Point3D"/>, <see cref="PointD"/> and <see cref="Chainage"/> from a <see cref="RoadGeometry"/>
	/// </summary>
	public class RoadGeometry : IEnumerable<GeometryItem> {
		/// <summary>
		/// Points are kept in the order given; PointAt and ChainageAt assume chainages rise along
		/// the list.
		/// </summary>
		private List<GeometryItem> _items;

		public RoadGeometry(IEnumerable<GeometryItem> items) {
			// Copies the input so later changes to the caller's sequence don't reach this
			// geometry.
			_items = new List<GeometryItem>(items);
		}

		public IList<GeometryItem> Items {
			// Returns a fresh list each call, so callers can't add or remove items here.
			get { return new List<GeometryItem>(_items); }
		}

		public IList<double> Chainages {
			get { return _items.Select(i => i.Chainage).ToList(); }
		}

		public IList<Point3D> Points {
			get { return _items.Select(i => i.Point).ToList(); }
		}

		public IList<PointD> Get2DPoints( double scaleFactor = 1.0 )
		{
			return Points.Select( p => p.ToPointD() * scaleFactor ).ToList();
		}

		public IEnumerator<GeometryItem> GetEnumerator() {
			return _items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		/// <summary>
		/// Interpolating the value based on the input the chainage.
		/// </summary>
		/// <param name="chainage">The input chainage.</param>
		/// <returns>The point at the corresponding chainage.</returns>
		/// <remarks>
		/// This function involves chainage-to-chainage computation that will cause rounding imprecision, it should not be used when the RoadGeometry is not full geometry (is trimmed); For platform generation, use <see cref="Geometry.LineRepeater2D.PointAt(double)"/> instead
		/// </remarks>
		[Obsolete( "This will cause rounding imprecision when the RoadGeometry is not full geometry (is trimmed); For platform generation, use constrainedGeoms.InnerPointAt instead" )]
		public Point3D? PointAt( double chainage )
		{
			// Takes the first consecutive pair whose end chainage reaches the input. With fewer
			// than two items, or a chainage past the last point, there is no pair and null is
			// returned.
			Tuple<GeometryItem, GeometryItem> ie = _items.Pairwise().SkipWhile( p => p.Item2.Chainage < chainage ).FirstOrDefault();
			if ( ie == null ) {
				return null;
			}
			GeometryItem item1 = ie.Item1;
			GeometryItem item2 = ie.Item2;

			// get the percentage over the segment
			double r = ( chainage - item1.Chainage ) / ( item2.Chainage - item1.Chainage );

			// interpolate the point
			Line3D line = new Line3D( item1.Point, item2.Point );
			// With chainages 10 and 20 and input 12.5, r is 0.25. Two items at the same chainage
			// give a zero divisor.
			return line.Interpolate( r );
		}

        public double? ChainageAt( PointD point )
        {
            // Matches only a point exactly equal in 2D, so a point from rounding or interpolation
            // will usually give null.
            GeometryItem geom = _items.FirstOrDefault( i => i.Point.ToPointD() == point );
            if (geom == null)
            {
                return null;
            }

            return geom.Chainage;
        }
	}
}
