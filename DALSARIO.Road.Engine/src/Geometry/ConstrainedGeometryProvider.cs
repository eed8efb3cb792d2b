/*
 * Cuts a full road geometry down to a chainage window and returns only that stretch as a new
 * RoadGeometry. Every public method first obtains a full polyline from the RoadGeometries it was
 * built with, then passes it to GetConstrainedGeometry. That method keeps the points inside the
 * window and adds interpolated points at the window's ends. The point lookups call the same method
 * with a zero-length window and take the first point of the result.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Engine.Ranges;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.Road.Engine.Geometry
{
    public class ConstrainedGeometryProvider
    {

        /// <summary>
        /// Source of every full geometry this provider constrains. It is set once in the
        /// constructor.
        /// </summary>
        private readonly RoadGeometries _geometries;

        public ConstrainedGeometryProvider(RoadGeometries geometries)
        {
            this._geometries = geometries;
        }

        public RoadGeometry GetConstrainedInsideGeometry(RoadOffsetItem lane, DoubleRange range)
        {
            return GetConstrainedGeometry(range, _geometries.InsideOf(lane, 0));
        }

        public RoadGeometry GetConstrainedOutsideGeometryCutDrain(CutsideDrainReserve lane, int geometryIndex, DoubleRange range, IWidthGetter widthGetter, IHeightGetter heightGetter)
        {
            return GetConstrainedGeometry(range, _geometries.CreateLaneGeometry2(lane,lane, widthGetter, heightGetter,0));

        }

        public RoadGeometry GetConstrainedOutsideGeometryFillVerge(FillsideVerge lane, DoubleRange range, IWidthGetter widthGetter, IHeightGetter heightGetter)
        {
            return GetConstrainedGeometry(range, _geometries.CreateLaneGeometry2(lane, lane, widthGetter, heightGetter,0));

        }

        public RoadGeometry GetConstrainedOutsideGeometry(RoadOffsetItem lane, DoubleRange range)
        {
            return GetConstrainedGeometry(range, _geometries.OutsideOf(lane, 0));

        }
        public RoadGeometry GetConstrainedTaperGeometry(RoadOffsetItem lane, DoubleRange range,double width)
        {
            return GetConstrainedGeometry(range,_geometries.TaperGeometry(lane, width));
        }

    

        

        /// <summary>
        /// Assumes the items are ordered by rising chainage. For example, with points at chainages
        /// 0, 10, 20 and 30 and a window of 5..25, the result is 5, 10, 20, 25, where 5 and 25 are
        /// interpolated. If range.From lies before the first item, nothing is interpolated there
        /// and the result starts at the first item.
        /// </summary>
        public RoadGeometry GetConstrainedGeometry(DoubleRange range, RoadGeometry fullGeometry)
        {


            var newGeometry = new List<GeometryItem>();

            // Starts as the first item, so the first pass compares the item with itself and cannot
            // interpolate a start point.
            GeometryItem xPrev = fullGeometry.FirstOrDefault();
            foreach (var xCurrent in fullGeometry)
            {
                // Adds the start point once, at the first item past range.From, and only when
                // there is an earlier item to interpolate from. If From equals an item's chainage
                // exactly, this test fails and that item is kept unchanged further down.
                if (!newGeometry.Any() && xCurrent.Chainage > range.From && xPrev != null && !ReferenceEquals(xPrev, xCurrent))
                {
                    // Gives the fraction of the gap between the two items at which range.From
                    // lies. For example, (5 - 0) / (10 - 0) = 0.5.
                    double xRatio =
                        (range.From - xPrev.Chainage) / (xCurrent.Chainage - xPrev.Chainage);
                    var xNewP = new Line3D(xPrev.Point, xCurrent.Point).Interpolate(xRatio);
                    newGeometry.Add(new GeometryItem(range.From, xNewP));
                   
                }

                // The first item past range.To closes the window with an interpolated end point,
                // and the loop stops. Items beyond it are never read.
                if (xCurrent.Chainage > range.To)
                {

                    double xRatio =
                       (range.To - xPrev.Chainage ) / (xCurrent.Chainage - xPrev.Chainage);
                    var xNewP = new Line3D(xPrev.Point, xCurrent.Point).Interpolate(xRatio);
                    newGeometry.Add(new GeometryItem(range.To, xNewP));
                    break;
                }

                // xPrev must move on before the next pass so that both interpolations use the
                // segment just crossed.
                xPrev = xCurrent;
                // Keeps every item at or after range.From that did not trigger the end cut.
                if(xCurrent.Chainage < range.From)
                {  
                }
                else
                    newGeometry.Add(xCurrent);
            }
            return new RoadGeometry(newGeometry);
        }


        /// <summary>
        /// With a zero-length window the result holds the two cuts at ch. For example, points at 0
        /// and 10 and ch = 5 give two points at 5, and the first of them is returned.
        /// </summary>
        public Point3D InnerPointAt(double ch,  RoadOffsetItem lane)
        {
            return
    GetConstrainedGeometry(new DoubleRange(ch, ch),
        _geometries.InsideOf(lane, 0)).FirstOrDefault().Point;
        }


        public Point3D OuterPointAt(double ch,  RoadOffsetItem lane)
        {
            return GetConstrainedGeometry(new DoubleRange(ch, ch), _geometries.OutsideOf(lane, 0)).FirstOrDefault().Point;
        }

    }
}
