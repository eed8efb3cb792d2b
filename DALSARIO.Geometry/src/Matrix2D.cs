/*
 * Solves a 2x2 linear system by multiplying the right-hand side by the adjugate and dividing by
 * the determinant, which the constructor computes once.
 */
namespace DALSARIO.Geometry
{
    public class Matrix2D
    {
        private double _k11;
        private double _k12;
        private double _k21;
        private double _k22;
        private double _det;

        public Matrix2D(double k11, double k12, double k21, double k22)
        {
            _k11 = k11;
            _k12 = k12;
            _k21 = k21;
            _k22 = k22;
            _det = (_k11) * k22 - (_k12) * (_k21);
        }
        
        public PointD Solve(PointD x)
        { 
            // Example: k11=2, k12=1, k21=1, k22=3 gives det 5, and x=(5,10) yields (15-10,
            // -5+20)/5 = (1,3).
            double x1 = (_k22)*(x.X) - (_k12)*(x.Y);
            double y1 = -(_k21)*(x.X) + (_k11)*(x.Y);

            return new PointD(x1 / _det, y1 / _det);
        }

        public double[] Solve(double x1, double y1)
        {
            double f1 = (_k22)* x1 - (_k12) * y1;
            double f2 = -(_k21) * x1 + (_k11) * y1;

            return new double[2] { f1 / _det, f2 / _det };
        }
    }
}
