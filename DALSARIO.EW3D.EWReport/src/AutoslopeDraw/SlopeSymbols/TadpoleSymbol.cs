/*
 * Draws tadpole-shaped slope symbols. At spaced points along the drawing area's bottom line, a
 * perpendicular as long as the gap between the top and bottom line midpoints is clipped to the
 * platform boundary. Each clipped line becomes a polyline: a tail and then a rounded head made
 * from an arc. A head that crosses the platform boundary is replaced by walking the region left
 * after subtracting it. Cut and fill are drawn the same way.
 */
namespace DALSARIO.EW3D.EWReport.AutoslopeDraw.SlopeSymbols
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DALSARIO.Geometry;

    using VectorDraw.Geometry;
    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Professional.vdPrimaries;

    public class TadpoleSymbol : SlopeSymbol
    {
        /// <summary>
        /// Spacing in drawing units between tadpoles along the reference line.
        /// </summary>
        private readonly int _interval;
        /// <summary>
        /// Head width and tail start, as fractions of the clipped line's length.
        /// </summary>
        public double TadpoleHeadRatio = 0.25;
        public double TadpoleTailRatio = 0.75;

        public TadpoleSymbol(vdDocument document, int interval)
            : base(document)
        {
            this._interval = interval;
        }

        private IEnumerable<PointD> GetStartIntervals(LineD segment, double height)
        {
            var location = 0.0;
            var l = segment.Length;
            // Lines shorter than twice the interval get a single tadpole at the midpoint.
            if (l - this._interval < l / 2)
            {
                yield return segment.Interpolate(0.5);
                yield break;
            }

            int tadpoleWidth = 0;
            while (true)
            {
                // With tadpoleWidth at 0 the step equals the interval; e.g. length 10000 and
                // interval 3000 give 3000, 6000, 9000, then stop at 12000.
                var interval = location + this._interval + tadpoleWidth;

                if (interval > segment.Length)
                {
                    yield break;
                }

                yield return segment.Interpolate_Abs(interval);

                location = interval;
            }
        }

        private List<vdFigure> DrawSymbol(DrawingArea drawingBound, Polygon3D polyBound3D, vdLayer layer)
        {
            var entities = new List<vdFigure>();
            // The bottom line is the reference for spacing and direction.
            var topLine = (LineD)drawingBound.BottomLine;
            // Its length, the distance between the two line midpoints, sets how far each
            // perpendicular reaches.
            var cutPerpLine = new LineD((PointD)drawingBound.TopLine.MidPoint, (PointD)drawingBound.BottomLine.MidPoint);
            // +1 or -1 depending on which side of the bottom line the top line's start lies; this
            // picks the side the perpendiculars are drawn to.
            var inOut = topLine.IsPtOnRightSide((PointD)drawingBound.TopLine.StartPoint) ? 1 : -1;
            foreach (var pt in this.GetStartIntervals(topLine, cutPerpLine.Length))
            {
                var len = topLine.StartPoint.Distance(pt);
                var perpLine = topLine.GetPerpLine(len, inOut * cutPerpLine.Length);
                var sym = this.GetLine(polyBound3D, perpLine.StartPoint, perpLine.EndPoint);
                // The head width is a quarter of the line; a line of length 100 gives a head 25
                // wide.
                var tadpoleHead = sym.Length * this.TadpoleHeadRatio;
                var tadpoleTailWidth = tadpoleHead;

                if (sym.Length != 0)
                {
                    var a = new List<PointD> { sym.StartPoint };
                    // Trace for length 100: the tail ends at 75, the head centre is at 75 + 25 *
                    // 0.65 = 91.25, and the arc runs from 12.5 on one side of that centre, through
                    // the line end at 100, to 12.5 on the other side.
                    var startOfTailCurve = sym.StartPoint + (sym.UnitVector() * (sym.Length * this.TadpoleTailRatio));
                    var endOfTailCurve = sym.EndPoint;
                    var ptAtTadpoleHeadHeight = startOfTailCurve + (sym.UnitVector() * tadpoleHead * 0.65);
                    var tadpoleHeight = topLine.UnitVector();
                    var headWidthLine = ptAtTadpoleHeadHeight + (tadpoleHeight * tadpoleTailWidth / 2);
                    var til = Arc.CreateArc(
                        ptAtTadpoleHeadHeight - (tadpoleHeight * tadpoleTailWidth / 2),
                        endOfTailCurve,
                        headWidthLine);

                    // No arc was returned, so this tadpole is skipped.
                    if (til == null)
                    {
                        continue;
                    }

                    // Head outline: the tail end point followed by the arc's segment points.
                    var pl = new PolygonD(til.GetSegment());
                    pl.PointList.Insert(0, startOfTailCurve);
                    // When the head crosses the platform boundary, its outline is replaced by the
                    // region left after subtracting it, read starting from the tail end vertex.
                    if (((PolygonD)polyBound3D).IsPolygonCrossing(pl))
                    {
                        var polyLine = this.GetPolyLine(polyBound3D, pl.PointList);
                        int startIndex = -1;
                        if (polyLine is null)
                        {
                            continue;
                        }

                        // The walk needs the tail end as a vertex of the clipped ring; otherwise
                        // the tadpole is skipped.
                        if ((startIndex = polyLine.PointList.IndexOf(startOfTailCurve)) == -1)
                        {
                            continue;
                        }

                        int currIndex = startIndex;
                        do
                        {
                            a.Add(polyLine[currIndex]);

                            // Steps backward on clockwise rings and forward otherwise, so vertices
                            // are read counter-clockwise and each is visited once; e.g. with
                            // PCount 5, index 0 steps to 4.
                            if (polyLine.Direction == PolyDirection.Clockwise)
                            {
                                currIndex = ((polyLine.PCount + currIndex) - 1) % polyLine.PCount;
                            }
                            else
                            {
                                currIndex = (currIndex + 1) % polyLine.PCount;
                            }
                        }
                        while (currIndex != startIndex);
                    }
                    else
                    {
                        a.AddRange(pl);
                    }

                    // Closes back at the tail end, so the polyline runs from the line start to the
                    // tail end, around the head, and back.
                    a.Add(startOfTailCurve);
                    var tad = this.GetEntity<vdPolyline>();
                    // Z for each vertex comes from the drawing area at that XY.
                    tad.VertexList.AddRange(new gPoints(a.Select(p => new gPoint(p.X, p.Y, drawingBound.GetZ(p))).ToArray()));
                    tad.Layer = layer;
                    entities.Add(tad);
                }
            }

            return entities;
        }

        protected override List<vdFigure> DrawCut(DrawingArea drawingBound, Polygon3D currentPlatformBound3D, vdLayer layer)
        {
            return this.DrawSymbol(drawingBound, currentPlatformBound3D, layer);
        }

        protected override List<vdFigure> DrawFill(DrawingArea drawingBound, Polygon3D currentPlatformBound3D, vdLayer layer)
        {
            return this.DrawSymbol(drawingBound, currentPlatformBound3D, layer);
        }
    }
}
