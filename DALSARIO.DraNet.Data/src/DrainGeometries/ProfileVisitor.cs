/*
 * Produces the 2D cross-section outline of a drain for each dimension type. Points use x across
 * the channel, centred on 0, and y upward from the invert at 0. Each Visit replaces Profile, so
 * the property reflects only the last dimension visited. Curved parts come from GetArcPoint, which
 * samples a circle of the given radius resting on the origin.
 */
using System.Collections.Generic;

using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.Geometry;

namespace DALSARIO.DraNet.Data.DrainGeometries
{
    public class ProfileVisitor: DimensionsVisitor
    {
        public IReadOnlyList<PointD> Profile { get; private set; }

        public void Visit(BoxCulvert boxCulvert)
        {
            // An open rectangle ordered top-left, bottom-left, bottom-right, top-right. There is
            // no lid edge.
            Profile = new List<PointD>
            {
                new PointD(-boxCulvert.InnerWidth / 2, boxCulvert.Height),
                new PointD(-boxCulvert.InnerWidth / 2, 0),
                new PointD(boxCulvert.InnerWidth / 2, 0),
                new PointD(boxCulvert.InnerWidth / 2, boxCulvert.Height),
            };
        }

        public void Visit(PipeCulvert pipe)
        {
            var points = new List<PointD>();
            // Twenty samples at percent 0 to 0.95 trace a full circle of diameter InnerDiameter.
            // The loop starts at the left middle, passes the bottom (0, 0), then the right middle
            // and the top, and stops one step before the start point.
            for (int i = 0; i < 20; i++)
            {
                points.Add(GetArcPoint(i / 20d, pipe.InnerDiameter / 2));
            }
            Profile = points;
        }

        public void Visit(VShape vShape)
        {
            // The widths are measured from the vertex at the origin and are not halved: W1 goes
            // left and W2 goes right, so the V can be asymmetric.
            Profile = new List<PointD>
            {
                new PointD(-vShape.W1, vShape.Depth),
                new PointD(0, 0),
                new PointD(vShape.W2, vShape.Depth)
            };
        }

        public void Visit(Trapezoid trapezoid)
        {
            // W1 is the top width and W2 the base width, and both are halved about the centre
            // line.
            Profile = new List<PointD>
            {
                new PointD(-trapezoid.W1 / 2, trapezoid.Depth),
                new PointD(-trapezoid.W2 / 2, 0),
                new PointD(trapezoid.W2 / 2, 0),
                new PointD(trapezoid.W1 / 2, trapezoid.Depth)
            };
        }

        public void Visit(HalfRound halfRound)
        {
            var points = new List<PointD>();
            // The outline runs down the left outer wall from Depth to the shoulder at H2, then
            // steps in to the channel edge at W2/2.
            points.Add(new PointD(-halfRound.TotalWidth / 2, halfRound.Depth));
            points.Add(new PointD(-halfRound.TotalWidth / 2, halfRound.H2));
            points.Add(new PointD(-halfRound.W2/2, halfRound.H2));
            // With i from 1 to 10, percent runs 0.05 to 0.5, giving the lower half circle of
            // radius W2/2. The last point is (W2/2, W2/2), and the left start point (-W2/2, W2/2)
            // is skipped.
            for (var i = 1; i < 11; i++)
            {
                points.Add(GetArcPoint(i/20d, halfRound.W2/2));
            }
            points.Add(new PointD(halfRound.W2/2, halfRound.H2));
            points.Add(new PointD(halfRound.TotalWidth / 2, halfRound.H2));
            points.Add(new PointD(halfRound.TotalWidth / 2, halfRound.Depth));
            Profile = points;
        }
        
        public void Visit(Box box)
        {
            Profile = new List<PointD>
            {
                new PointD(-box.Width / 2, box.Height),
                new PointD(-box.Width / 2, 0),
                new PointD(box.Width / 2, 0),
                new PointD(box.Width / 2, box.Height)
            };
        }

        public void Visit(SUDrain udrain)
        {
            // These three types take the Box outline, built from their Width and Height.
            Visit((Box)udrain);
        }

        public void Visit(UDrainStandard udrain)
        {
            Visit((Box)udrain);
        }

        public void Visit(UDrainDWF udrain)
        {
            Visit((Box)udrain);
        }

        public void Visit(Block block)
        {
            var points = new List<PointD>();
            points.Add(new PointD(-block.TotalWidth / 2, block.Depth));
            points.Add(new PointD(-block.TotalWidth / 2, block.H2));
            points.Add(new PointD(-block.W2 / 2, block.H2));
            // Unlike the half-round, the arc radius R is separate from W2. These explicit points
            // join the shoulder at W2/2 to the ends of the arc.
            points.Add(new PointD(-block.R, block.R));
            for (var i = 1; i < 11; i++)
            {
                // For i from 1 to 10, the points run from just past (-R, R) to (R, R) along the
                // lower half circle.
                points.Add(GetArcPoint(i / 20d, block.R));
            }
            points.Add(new PointD(block.R, block.R));
            points.Add(new PointD(block.W2 / 2, block.H2));
            points.Add(new PointD(block.TotalWidth / 2, block.H2));
            points.Add(new PointD(block.TotalWidth / 2, block.Depth));
            Profile = points;
        }

        private PointD GetArcPoint(double percent, double radius)
        {
            // The angle is 2π·percent − π. Percent 0 gives (-r, r), 0.25 gives (0, 0), 0.5 gives
            // (r, r) and 0.75 gives (0, 2r).
            return new PointD(
                System.Math.Cos(percent * 2 * System.Math.PI - System.Math.PI),
                System.Math.Sin(percent * 2 * System.Math.PI - System.Math.PI) + 1) * radius;
        }
    }
}
