/*
 * Builds the cut-section drawing of a kerb, then a roadside drain, then a closing vertical line,
 * on either side of the road. DrawKerbDrain links the three builders through their out points.
 * CreateKerb hands on the outer top corner of the kerb, and CreateDrain starts its outline there
 * and hands on the drain's far top edge. createDrainEndLine then joins that edge to the platform
 * level found in the segment list. Left-side shapes mirror right-side shapes by subtracting each
 * horizontal offset instead of adding it, while vertical offsets stay the same.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWReport;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Parameters.Road.Drain;
using DALSARIO.Parameters.Road.Kerb;
using DALSARIO.VectorDrawUtilities.Entity;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.RenviTra.Report.CutSection
{
    /// <summary>
    /// Holds no state of its own; a derived drawer calls DrawKerbDrain with an origin and a side
    /// and receives the created entities.
    /// </summary>
    public abstract class BaseKerbDrainDrawer
    {
        /// <summary>
        /// Lazy iterator: no geometry is created until the caller enumerates the result, and
        /// entities come out in the order kerb, drain, end line. (x, z) is where the kerb outline
        /// starts.
        /// </summary>
        protected IEnumerable<VGeometry> DrawKerbDrain(double x, double z,
            bool isLeft, bool isKerbOn, IKerbDimension kerb, IDrainDimension drain,
            CutSectionViewBare canvas, SegmentList segments)
        {
            // With the kerb switched off this returns null and leaves pointAfterKerb equal to (x,
            // z), so the drain then starts directly at the given point.
            var vg1 = CreateKerb(isKerbOn, kerb, new PointD(x, z), isLeft, out PointD pointAfterKerb, canvas);
            if (vg1 != null) yield return vg1;

            // The drain starts at the kerb's outer top corner, so the drain's top edge continues
            // at the kerb's top level.
            var vg2 = CreateDrain(drain, pointAfterKerb, isLeft, out PointD pointAfterDrain, canvas);
            yield return vg2;

            // Needs pointAfterDrain from the previous call, so the three calls must stay in this
            // order.
            var line = createDrainEndLine(pointAfterDrain, canvas, segments);
            if (line != null) yield return line;
        }

        /// <summary>
        /// Returns null when isKerbOn is false, with pointAfterKerb left equal to point. Otherwise
        /// it builds a closed outline whose first and last points are equal, and sets
        /// pointAfterKerb to the kerb's outer top corner. Any kerbData that is not KerbTypeA is
        /// cast to KerbTypeB, so a kerb of another type throws InvalidCastException.
        /// </summary>
        protected VPolyhatch CreateKerb(bool isKerbOn, IKerbDimension kerbData, PointD point, bool leftHandSize, out PointD pointAfterKerb, CutSectionViewBare canvas)
        {
            pointAfterKerb = point;
            var points = new List<PointD>();

            if (isKerbOn)
            {
                if (kerbData is KerbTypeA type)
                {
                    if (leftHandSize)
                    {
                        // The outline goes up the inner face to point and along the slope W2 to
                        // the top at y + H1. It then runs across W1 and the extra width X, down 5
                        // and back in a thin strip, and finally drops to the base at y - H2 and
                        // returns to the start.
                        points.Add(new PointD(point.X, point.Y - type.H2));
                        points.Add(new PointD(point.X, point.Y));
                        points.Add(new PointD(point.X - type.W2, point.Y  + type.H1));
                        points.Add(new PointD(point.X - type.W2 - type.W1, point.Y + type.H1));
                        points.Add(new PointD(point.X - type.W2 - type.W1 - type.X, point.Y + type.H1));
                        points.Add(new PointD(point.X - type.W2 - type.W1 - type.X, point.Y + type.H1 - 5));
                        points.Add(new PointD(point.X - type.W2 - type.W1, point.Y + type.H1 - 5));
                        points.Add(new PointD(point.X - type.W2 - type.W1, point.Y - type.H2));
                        points.Add(new PointD(point.X, point.Y - type.H2));
                        pointAfterKerb = new PointD(point.X - type.W1 - type.W2 - type.X, point.Y + type.H1);
                    }
                    else
                    {
                        // Traced for point (0,0), H1=150, H2=100, W1=200, W2=50, X=100: (0,-100),
                        // (0,0), (50,150), (250,150), (350,150), (350,145), (250,145), (250,-100),
                        // (0,-100); pointAfterKerb is (350,150).
                        points.Add(new PointD(point.X, point.Y - type.H2));
                        points.Add(new PointD(point.X, point.Y));
                        points.Add(new PointD(point.X + type.W2, point.Y  + type.H1));

                        points.Add(new PointD(point.X + type.W2 + type.W1, point.Y + type.H1));
                        points.Add(new PointD(point.X + type.W2 + type.W1 + type.X, point.Y + type.H1));
                        points.Add(new PointD(point.X + type.W2 + type.W1 + type.X, point.Y + type.H1 - 5));
                        points.Add(new PointD(point.X + type.W2 + type.W1, point.Y + type.H1 - 5));

                        points.Add(new PointD(point.X + type.W2 + type.W1, point.Y - type.H2));
                        points.Add(new PointD(point.X, point.Y - type.H2));
                        pointAfterKerb = new PointD(point.X + type.W1 + type.W2 + type.X, point.Y + type.H1);
                    }
                }
                else
                {
                    // Every kerb that is not type A reaches this cast.
                    var type2 = (KerbTypeB)kerbData;
                    if (leftHandSize)
                    {
                        // Like type A but with a step. The base is at y - H3, a flat W3 runs at y,
                        // and the face rises to y + H2 - H3. The slope W2 then climbs to the top
                        // at y + H2 + H1 - H3, and every point from the top onward carries the
                        // same -H3 shift.
                        points.Add(new PointD(point.X, point.Y - type2.H3));
                        points.Add(new PointD(point.X, point.Y));
                        points.Add(new PointD(point.X - type2.W3, point.Y));

                        points.Add(new PointD(point.X - type2.W3, point.Y + type2.H2 - type2.H3));
                        points.Add(new PointD(point.X - type2.W3 - type2.W2, point.Y  + type2.H2 + type2.H1 - type2.H3));

                        points.Add(new PointD(point.X - type2.W3 - type2.W2 - type2.W1, point.Y + type2.H2 + type2.H1 - type2.H3));
                        points.Add(new PointD(point.X - type2.W3 - type2.W2 - type2.W1 - type2.X, point.Y + type2.H2 + type2.H1 - type2.H3));
                        points.Add(new PointD(point.X - type2.W3 - type2.W2 - type2.W1 - type2.X, point.Y + type2.H2 + type2.H1 - 5 - type2.H3));
                        points.Add(new PointD(point.X - type2.W3 - type2.W2 - type2.W1, point.Y + type2.H2 + type2.H1 - 5 - type2.H3));

                        points.Add(new PointD(point.X - type2.W3 - type2.W2 - type2.W1, point.Y - type2.H3));
                        points.Add(new PointD(point.X, point.Y - type2.H3));
                        pointAfterKerb = new PointD(point.X - type2.W1 - type2.W2 - type2.W3 - type2.X, point.Y + type2.H1 + type2.H2 - type2.H3);
                    }
                    else
                    {
                        points.Add(new PointD(point.X, point.Y - type2.H3));
                        points.Add(new PointD(point.X, point.Y));
                        points.Add(new PointD(point.X + type2.W3, point.Y));

                        points.Add(new PointD(point.X + type2.W3, point.Y + type2.H2 - type2.H3));
                        points.Add(new PointD(point.X + type2.W3 + type2.W2, point.Y  + type2.H2 + type2.H1 - type2.H3));

                        points.Add(new PointD(point.X + type2.W3 + type2.W2 + type2.W1, point.Y + type2.H2 + type2.H1 - type2.H3));
                        points.Add(new PointD(point.X + type2.W3 + type2.W2 + type2.W1 + type2.X, point.Y + type2.H2 + type2.H1 - type2.H3));
                        points.Add(new PointD(point.X + type2.W3 + type2.W2 + type2.W1 + type2.X, point.Y + type2.H2 + type2.H1 - 5 - type2.H3));
                        points.Add(new PointD(point.X + type2.W3 + type2.W2 + type2.W1, point.Y + type2.H2 + type2.H1 - 5 - type2.H3));

                        points.Add(new PointD(point.X + type2.W3 + type2.W2 + type2.W1, point.Y - type2.H3));
                        points.Add(new PointD(point.X, point.Y - type2.H3));
                        pointAfterKerb = new PointD(point.X + type2.W1 + type2.W2 + type2.W3 + type2.X, point.Y + type2.H1 + type2.H2 - type2.H3);
                    }
                }

                // CreatePolygon2 returns a hatched polygon; DrawBoundary makes its outline draw as
                // well as the fill.
                var poly = canvas.CreatePolygon2(points, LineLayerEnum.Kerb);
                poly.HatchProperties.DrawBoundary = true;
                return poly;
            }

            return null;
        }

        /// <summary>
        /// Chooses the outline from the runtime type of drainData. Anything that matches none of
        /// the first four types is cast to VShapeDrainDimension, so a drain of another type throws
        /// InvalidCastException. Each outline starts and ends at point, and pointAfterDrain stays
        /// at point.Y, offset by the drain's full top width.
        /// </summary>
        protected VPolyline CreateDrain(IDrainDimension drainData, PointD point, bool leftHandSize, out PointD pointAfterDrain, CutSectionViewBare canvas)
        {
            var points = new List<PointD>();

            // Block drain: an opening W1 wide and H1 deep, with a narrower channel W2 wide and a
            // further H2 deep centred in its floor.
            if (drainData is BlockDrainDimension)
            {
                var type = (BlockDrainDimension)drainData;
                if (leftHandSize)
                {
                    points.Add(point);
                    points.Add(new PointD(point.X, point.Y - type.H1));
                    points.Add(new PointD(point.X - (type.W1 - type.W2) / 2, point.Y - type.H1));
                    points.Add(new PointD(point.X - (type.W1 - type.W2) / 2, point.Y - type.H1 - type.H2));
                    points.Add(new PointD(point.X - (type.W1 + type.W2) / 2, point.Y - type.H1 - type.H2));
                    points.Add(new PointD(point.X - (type.W1 + type.W2) / 2, point.Y - type.H1));
                    points.Add(new PointD(point.X - type.W1, point.Y - type.H1));
                    points.Add(new PointD(point.X - type.W1, point.Y));
                    points.Add(point);
                    pointAfterDrain = new PointD(point.X - type.W1, point.Y);
                }
                else
                {
                    // Worked for W1=600, W2=300: the channel walls sit at x+150 and x+450, and
                    // pointAfterDrain is x+600 at point level.
                    points.Add(point);
                    points.Add(new PointD(point.X, point.Y - type.H1));
                    points.Add(new PointD(point.X + (type.W1 - type.W2) / 2, point.Y - type.H1));
                    points.Add(new PointD(point.X + (type.W1 - type.W2) / 2, point.Y - type.H1 - type.H2));
                    points.Add(new PointD(point.X + (type.W1 + type.W2) / 2, point.Y - type.H1 - type.H2));
                    points.Add(new PointD(point.X + (type.W1 + type.W2) / 2, point.Y - type.H1));
                    points.Add(new PointD(point.X + type.W1, point.Y - type.H1));
                    points.Add(new PointD(point.X + type.W1, point.Y));
                    points.Add(point);
                    pointAfterDrain = new PointD(point.X + type.W1, point.Y);
                }

                // Drain outlines use CreatePolygon, not the hatched CreatePolygon2 used for the
                // kerb.
                return canvas.CreatePolygon(points, LineLayerEnum.Drainage);
            }

            // Box drain: a plain rectangle W wide hanging H below point.
            if (drainData is BoxDrainDimension)
            {
                var type = (BoxDrainDimension)drainData;
                if (leftHandSize)
                {
                    points.Add(point);
                    points.Add(new PointD(point.X, point.Y - type.H));
                    points.Add(new PointD(point.X - type.W, point.Y - type.H));
                    points.Add(new PointD(point.X - type.W, point.Y));
                    points.Add(point);
                    pointAfterDrain = new PointD(point.X - type.W, point.Y);
                }
                else
                {
                    points.Add(point);
                    points.Add(new PointD(point.X, point.Y - type.H));
                    points.Add(new PointD(point.X + type.W, point.Y - type.H));
                    points.Add(new PointD(point.X + type.W, point.Y));
                    points.Add(point);
                    pointAfterDrain = new PointD(point.X + type.W, point.Y);
                }

                return canvas.CreatePolygon(points, LineLayerEnum.Drainage);
            }

            // Same frame as the block drain, but the channel is a semicircle of radius W2/2
            // centred W1/2 across and H1 down.
            if (drainData is HalfRoundDrainDimension)
            {
                var type = (HalfRoundDrainDimension)drainData;
                PointD pt = new PointD();

                if (leftHandSize)
                {
                    points.Add(point);
                    points.Add(new PointD(point.X, point.Y - type.H1));
                    points.Add(new PointD(point.X - (type.W1 - type.W2) / 2, point.Y - type.H1));

                    // Samples the arc at whole degrees 0 to 179. At i=0 the point lands on the
                    // near channel edge x - (W1-W2)/2, repeating the previous point, and the
                    // deepest point y - H1 - W2/2 comes at i=90. The 180-degree end is added on
                    // the line after the loop.
                    for (int i = 0; i < 180; i++)
                    {
                        pt = new PointD(
                            point.X - type.W1 / 2 + System.Math.Cos(i / 180.0 * System.Math.PI) * (type.W2 / 2.0),
                            point.Y - type.H1 - System.Math.Sin(i / 180.0 * System.Math.PI) * (type.W2 / 2.0)
                            );
                        points.Add(pt);
                    }
                    points.Add(new PointD(point.X - type.W1 / 2 - type.W2 / 2, point.Y - type.H1));
                    points.Add(new PointD(point.X - type.W1, point.Y - type.H1));
                    points.Add(new PointD(point.X - type.W1, point.Y));
                    points.Add(point);
                    pointAfterDrain = new PointD(point.X - type.W1, point.Y);
                }
                else
                {
                    points.Add(point);
                    points.Add(new PointD(point.X, point.Y - type.H1));
                    points.Add(new PointD(point.X + (type.W1 - type.W2) / 2, point.Y - type.H1));
                    
                    // Mirrored by subtracting the cosine term, so i=0 again lands on the near edge
                    // x + (W1-W2)/2 and the arc sweeps away from point.
                    for (int i = 0; i < 180; i++)
                    {
                        pt = new PointD(
                            point.X + type.W1 / 2 - System.Math.Cos(i / 180.0 * System.Math.PI) * (type.W2 / 2.0),
                            point.Y - type.H1 - System.Math.Sin(i / 180.0 * System.Math.PI) * (type.W2 / 2.0)
                            );
                        points.Add(pt);
                    }
                    points.Add(new PointD(point.X + type.W1 / 2 + type.W2 / 2, point.Y - type.H1));
                    points.Add(new PointD(point.X + type.W1, point.Y - type.H1));
                    points.Add(new PointD(point.X + type.W1, point.Y));
                    points.Add(point);
                    pointAfterDrain = new PointD(point.X + type.W1, point.Y);
                }

                return canvas.CreatePolygon(points, LineLayerEnum.Drainage);
            }

            // Trapezoid drain: top width W1 at point level, narrowing to a centred bottom width W2
            // at depth H.
            if (drainData is TrapezoidDrainDimension)
            {
                var type = (TrapezoidDrainDimension)drainData;
                if (leftHandSize)
                {
                    points.Add(point);
                    // The far bottom corner below equals x - (W1+W2)/2, mirroring the right side.
                    // For W1=1000 and W2=400 the bottom corners are 300 and 700 from point.
                    points.Add(new PointD(point.X - (type.W1 - type.W2) / 2, point.Y - type.H));
                    points.Add(new PointD(point.X - type.W1 + (type.W1 - type.W2) / 2, point.Y - type.H));
                    points.Add(new PointD(point.X - type.W1, point.Y));
                    points.Add(point);
                    pointAfterDrain = new PointD(point.X - type.W1, point.Y);
                }
                else
                {
                    points.Add(point);
                    points.Add(new PointD(point.X + (type.W1 - type.W2) / 2, point.Y - type.H));
                    points.Add(new PointD(point.X + type.W1 - (type.W1 - type.W2) / 2, point.Y - type.H));
                    points.Add(new PointD(point.X + type.W1, point.Y));
                    points.Add(point);
                    pointAfterDrain = new PointD(point.X + type.W1, point.Y);
                }

                return canvas.CreatePolygon(points, LineLayerEnum.Drainage);
            }
            else
            {
                // V-shaped drain: the bottom vertex lies W2 out from point at depth H, and the far
                // top corner lies W1 beyond that, so the two slopes differ when W1 and W2 differ.
                var type = (VShapeDrainDimension)drainData;
                if (leftHandSize)
                {
                    points.Add(point);
                    points.Add(new PointD(point.X - type.W2, point.Y - type.H));
                    points.Add(new PointD(point.X - type.W2 - type.W1, point.Y));
                    points.Add(point);
                    // As with the other drains, the end point is placed at the outer width.
                    pointAfterDrain = new PointD(point.X - type.W2 - type.W1, point.Y);
                }
                else
                {
                    points.Add(point);
                    points.Add(new PointD(point.X + type.W2, point.Y - type.H));
                    points.Add(new PointD(point.X + type.W2 + type.W1, point.Y));
                    points.Add(point);
                    pointAfterDrain = new PointD(point.X + type.W2 + type.W1, point.Y);
                }

                return canvas.CreatePolygon(points, LineLayerEnum.Drainage);
            }
        }

        /// <summary>
        /// Creates a vertical line between the platform level at the drain's far edge and that
        /// edge. Stab returns the platform levels at that X and First takes the first one, so an
        /// empty result makes First throw InvalidOperationException.
        /// </summary>
        private VLine createDrainEndLine(PointD pointAfterDrain, CutSectionViewBare canvas, SegmentList segments)
        {
            var y = segments.Stab(pointAfterDrain.X, SegmentList.SegmentType.Platform).First();

            var line = canvas.CreateLine(new PointD(pointAfterDrain.X, y), pointAfterDrain, LineLayerEnum.Drainage);
            // Sets the pen colour to yellow directly on the line, over whatever colour the
            // Drainage layer gives.
            line.PenColor = new vdColor(Color.Yellow);
            return line;
        }
    }
}
