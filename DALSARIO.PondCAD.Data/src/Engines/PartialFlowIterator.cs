/*
 * Computes part-full flow in a culvert barrel with Manning's equation, written in terms of the
 * depth ratio. Each shape supplies area, wetted perimeter and an effective roughness ratio, along
 * with the derivatives of all three. The base class combines them into Q(y), its analytic
 * derivative, and a Newton–Raphson solve that turns a flow ratio back into a depth ratio.
 * CulvertDesign chooses the box or pipe subclass by culvert type and calls ComputeYRatio and then
 * ComputeVf.
 */
using DALSARIO.PondCAD.Data.Entities.Culvert;
using System;

namespace DALSARIO.PondCAD.Data.Engines
{
    public abstract class PartialFlowIterator<T> : IPartialFlowIterator where T : CulvertType
    {
        public abstract double Area(double yRatio);
        protected abstract double D_Area(double yRatio);
        public abstract double Perimeter(double yRatio);
        protected abstract double D_Perimeter(double yRatio);
        /// <summary>
        /// The roughness ratio divides Manning's n, so a value above 1 lowers the flow at that
        /// depth. Each D_ member must be the derivative, with respect to yRatio, of its partner for
        /// the Newton steps to head to the root.
        /// </summary>
        protected abstract double D_EffectiveManningRatio(double yRatio);
        protected abstract double EffectiveManningRatio(double yRatio);
        public PartialFlowIterator(T pipe, double slope)
        {
            Pipe = pipe;
            Slope = slope;
        }
        public T Pipe { get; }
        public double Slope { get; }
        public double HydraulicRadius(double yRatio) => Area(yRatio) / Perimeter(yRatio);
        /// <summary>
        /// Quotient rule applied to Area / Perimeter.
        /// </summary>
        private double D_HydraulicRadius(double yRatio) => (D_Area(yRatio) * Perimeter(yRatio) - D_Perimeter(yRatio) * Area(yRatio)) / Math.Pow(Perimeter(yRatio), 2);

        public double QRatio(double yRatio) => Q(yRatio) / Q(1);

        ///<summary>
        ///Use newton-raphson to find root iteratively
        ///f(x) = Q(yRatio) - q
        ///f'(x) = D_Q(yRatio)
        ///</summary>
        public double ComputeYRatio(double qRatio)
        {
            // The target is the absolute flow; the starting guess is yRatio = qRatio, which is
            // exact for a box section, where Q is nearly linear in depth. It is held to 0.9, below
            // the depth of greatest flow in a pipe (about 0.96), since from above that depth
            // Newton runs up to the crown instead of the root.
            // No flow and full flow are exact roots; the geometry is undefined at zero depth.
            if (qRatio == 0 || qRatio == 1)
                return qRatio;
            double q = qRatio * Q(1);
            double c = 0, yRatio = Math.Min(qRatio, 0.9);
            int steps = 0;
            do
            {
                // c keeps the depth each step starts from; it serves both the convergence test and
                // the fallback used when the new depth has undefined geometry.
                c = yRatio;
                var q_value = Q(c);
                var dq_value = D_Q(c);
                yRatio -= (q_value - q) / dq_value;
                // Pull the step back toward the last depth, where that was valid, while the geometry
                // is undefined.
                while (!double.IsNaN(q_value) && !double.IsNaN(dq_value) && (double.IsNaN(Q(yRatio)) || double.IsNaN(D_Q(yRatio))))
                    yRatio = double.IsNaN(yRatio) || double.IsInfinity(yRatio) ? c : (c + yRatio) / 2;
            }
            while (Math.Abs(c - yRatio) > 0.001 && ++steps < 100);

            // No depth carries a flow above the greatest part-full flow: the barrel runs full.
            return steps < 100 ? yRatio : 1;
        }
        /// <summary>
        /// Velocity at the given depth as a fraction of full velocity, computed as the flow
        /// fraction over the area fraction. Example: for a box at half depth the area fraction is
        /// 0.5, so a flow fraction of 0.4 gives 0.8.
        /// </summary>
        public double ComputeVf(double yRatio)
        {
            double qRatio = Q(yRatio) / Q(1);
            double aRatio = Area(yRatio) / Area(1);
            return qRatio / aRatio;
        }

        /// <summary>
        /// Manning flow A·R^(2/3)·√S / (n·ratio). At yRatio 1 both subclasses give a ratio of 1, so
        /// Q(1) is the plain full-section Manning flow.
        /// </summary>
        public double Q(double yRatio) =>
            Area(yRatio) * Math.Pow(HydraulicRadius(yRatio), 2.0 / 3.0) * Math.Sqrt(Slope) / (Pipe.MannningCoefficient * EffectiveManningRatio(yRatio));
        /// <summary>
        /// Quotient rule, with numerator A·R^(2/3) and denominator n·ratio. The numerator's
        /// derivative uses the product rule and the chain rule through D_HydraulicRadius.
        /// </summary>
        public double D_Q(double yRatio) =>
            ((
            D_Area(yRatio) * Math.Pow(HydraulicRadius(yRatio), 2.0 / 3.0) +
            Area(yRatio) * 2.0 / 3.0 * Math.Pow(HydraulicRadius(yRatio), -1.0 / 3) * D_HydraulicRadius(yRatio)) *
            (Pipe.MannningCoefficient * EffectiveManningRatio(yRatio))
            - (Pipe.MannningCoefficient * D_EffectiveManningRatio(yRatio))
            * (Area(yRatio) * Math.Pow(HydraulicRadius(yRatio), 2.0 / 3.0))
            ) / Math.Pow(Pipe.MannningCoefficient * EffectiveManningRatio(yRatio), 2) * Math.Sqrt(Slope);

        public double Velocity(double yRatio) => Q(yRatio) / Area(yRatio);
    }
    /// <summary>
    /// Rectangular barrel: area grows linearly with depth, and the roughness ratio is held at 1
    /// with zero slope.
    /// </summary>
    public class BoxPartialFlowIterator : PartialFlowIterator<BoxCulvert>
    {
        public BoxPartialFlowIterator(BoxCulvert box, double slope) : base(box, slope)
        {
        }

        protected override double D_Perimeter(double yRatio) => 2 * Pipe.Height;

        protected override double D_Area(double yRatio) => Pipe.CrossSectionAreaM;

        protected override double D_EffectiveManningRatio(double yRatio) => 0;

        protected override double EffectiveManningRatio(double yRatio) => 1;
        public override double Area(double yRatio) => yRatio * Pipe.CrossSectionAreaM;
        /// <summary>
        /// Below full depth the wetted perimeter is the two wet walls plus the floor; at full depth
        /// the section's own PerimeterM is used. Example: width 2, height 1 and half depth give
        /// 2·0.5·1 + 2 = 3.
        /// </summary>
        public override double Perimeter(double yRatio) =>
            yRatio == 1 ? Pipe.PerimeterM : 2 * yRatio * Pipe.Height + Pipe.Width;
    }

    /// <summary>
    /// Circular barrel whose geometry comes from the central angle of a circular segment, with a
    /// roughness ratio that varies with depth.
    /// </summary>
    public class PipePartialFlowIterator : PartialFlowIterator<PipeCulvert>
    {
        public PipePartialFlowIterator(PipeCulvert pipe, double slope) : base(pipe, slope)
        {
        }

        protected override double D_EffectiveManningRatio(double yRatio)
        {
            if (yRatio > 0 && yRatio <= 0.03)
                return 10.0 / 3.0;
            else if (yRatio > 0.03 && yRatio <= 0.1)
                return 12.0 / 7.0;
            else if (yRatio > 0.1 && yRatio <= 0.2)
                return 0.6;
            else if (yRatio > 0.2 && yRatio <= 0.3)
                return 0;
            else if (yRatio > 0.3 && yRatio <= 0.5)
                return -0.2;
            else
                return -0.5;
        }

        /// <summary>
        /// Piecewise-linear in depth. It reaches 1.1 at 0.03, rises to 1.22 at 0.1 and 1.28 at 0.2,
        /// holds at 1.29 up to 0.3, then falls to 1.25 at 0.5 and to 1.0 at full depth.
        /// D_EffectiveManningRatio returns the slope of the same piece in each range.
        /// </summary>
        protected override double EffectiveManningRatio(double yRatio)
        {
            if (yRatio > 0 && yRatio <= 0.03)
                return 1 + yRatio / 0.3;
            else if (yRatio > 0.03 && yRatio <= 0.1)
                return 1.1 + (yRatio - 0.03) * 12 / 7;
            else if (yRatio > 0.1 && yRatio <= 0.2)
                return 1.22 + (yRatio - 0.1) * 0.6;
            else if (yRatio > 0.2 && yRatio <= 0.3)
                return 1.29;
            else if (yRatio > 0.3 && yRatio <= 0.5)
                return 1.29 - (yRatio - 0.3) * 0.2;
            else
                return 1.25 - (yRatio - 0.5) * 0.5;
        }

        /// <summary>
        /// Below half depth this is the angle of the wet segment; from half depth up it is the
        /// angle of the dry segment above the water, which Area and Perimeter subtract from the
        /// full circle. Example: y 0.25 gives 2·acos(0.5) = 2π/3, and y 0.5 gives π from either
        /// branch.
        /// </summary>
        private double theta(double yRatio)
        {
            if (yRatio < 0.5)
                return 2 * Math.Acos(1 - 2 * yRatio);
            else
                return 2 * Math.Acos(2 * yRatio - 1);
        }
        /// <summary>
        /// Chain rule through acos. At y 0 and y 1, 1 − x² is 0 and this derivative becomes
        /// infinite, so the area and perimeter derivatives there are not finite.
        /// </summary>
        private double D_theta(double yRatio)
        {
            double x, dx;

            if (yRatio < 0.5)
            {
                x = 1 - 2 * yRatio;
                dx = -2;
                return 2 * dx * (-1 / (Math.Sqrt(1 - x * x)));
            }
                
            else
            {
                x = 2 * yRatio - 1;
                dx = 2;
                return 2 * dx * (-1 / (Math.Sqrt(1 - x * x)));
            }
        }
        protected override double D_Area(double yRatio)
        {

            if (yRatio < 0.5)
                return Pipe.DiameterM * Pipe.DiameterM / 8 * (D_theta(yRatio) - Math.Cos(theta(yRatio)) * D_theta(yRatio));
            else
                return -Pipe.DiameterM * Pipe.DiameterM / 8 * (D_theta(yRatio) - Math.Cos(theta(yRatio)) * D_theta(yRatio));
        }

        /// <summary>
        /// Segment area is D²/8·(θ − sin θ); above half depth the dry segment is subtracted from
        /// πD²/4. At y 0.5 both forms give πD²/8.
        /// </summary>
        public override double Area(double yRatio)
        {
            if (yRatio < 0.5)
                return Pipe.DiameterM * Pipe.DiameterM / 8 * (theta(yRatio) - Math.Sin(theta(yRatio)));
            else
                return Math.PI * Math.Pow(Pipe.DiameterM / 2, 2) - Pipe.DiameterM * Pipe.DiameterM / 8 * (theta(yRatio) - Math.Sin(theta(yRatio)));

        }
        /// <summary>
        /// Either the wet arc D/2·θ, or the full circumference less the dry arc. y 1 gives θ 0 and
        /// the full πD.
        /// </summary>
        public override double Perimeter(double yRatio)
        {
            if (yRatio < 0.5)
                return Pipe.DiameterM / 2 * theta(yRatio);
            else
                return Math.PI * Pipe.DiameterM - Pipe.DiameterM / 2 * theta(yRatio);
        }
        protected override double D_Perimeter(double yRatio)
        {
            if (yRatio < 0.5)
                return Pipe.DiameterM / 2 * D_theta(yRatio);
            else
                return -Pipe.DiameterM / 2 * D_theta(yRatio);
        }
    }

}
