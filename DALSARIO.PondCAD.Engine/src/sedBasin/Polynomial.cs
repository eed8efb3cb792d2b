/*
 * Solves the cubic a·x³ + b·x² + c·x + d = 0, given as the coefficient array {a, b, c, d}, and
 * returns three values. It reduces the cubic to the depressed form t³ + p·t + q = 0 and picks a
 * method from the sign of q²/4 + p³/27. It uses the trigonometric form when there are three real
 * roots and Cardano's formula when there is one.
 */
using System;

namespace DALSARIO.PondCAD.Engine.sedBasin
{
    public class Polynomial
    {
        /// <summary>
        /// param needs at least four entries, and a must be nonzero because every formula divides
        /// by it.
        /// </summary>
        public double[] solve(double[] param)
        {
            double a = param[0];
            double b = param[1];
            double c = param[2];
            double d = param[3];
            double[] results = new double[3];

            // Each root is t − b/(3a), where t is a root of the depressed cubic with these values
            // of p and q.
            double p = (3 * c / a - b * b / a / a) / 3;
            double q = (2 * Math.Pow(b, 3) / Math.Pow(a, 3) - 9 * b * c / Math.Pow(a, 2) + 27 * d / a) / 27;
            double deviation = Math.Pow(q, 2) / 4 + Math.Pow(p, 3) / 27;

            if (deviation <= 0)
            {
                // Here r equals √(−p³/27), and the roots are 2·∛r·cos((θ + 2πk)/3) − b/(3a) for k
                // = 0, 1, 2, expanded with cos and sin of θ/3. For a = 1, b = −6, c = 11, d = −6
                // this gives p = −1, q = 0 and θ = π/2, so x1, x2, x3 come out as 3, 1, 2.
                double r = Math.Pow(Math.Pow(q, 2) / 4 - deviation, 0.5);
                double r1 = Math.Pow(r, 1.0 / 3.0);
                double theta = Math.Acos(-q / 2.0 / r);
                double u = -r1;
                double w1 = Math.Cos(theta / 3);
                double w2 = Math.Pow(3, 0.5) * Math.Sin(theta / 3);
                double z1 = -b / (3 * a);
                double x1 = 2 * r1 * Math.Cos(theta / 3) - b / (3 * a);
                double x2 = u * (w1 + w2) + z1;
                double x3 = u * (w1 - w2) + z1;

                results[0] = x1;
                results[1] = x2;
                results[2] = x3;
            }

            if (deviation > 0)
            {

                // Only results[0] is real in this branch. Math.Sqrt(−1) is NaN, so results[1] and
                // results[2] come out NaN.
                double temp = -q;
                double r = temp / 2 + Math.Pow(deviation, 0.5);
                // Math.Pow returns NaN for a negative base with a fractional exponent, so each
                // branch takes the cube root of a non-negative value and restores the sign by
                // hand. The r test sets the sign of the first Cardano term, and ms2 or q2 sets the
                // sign of the second.
                if (r >= 0)
                {
                    double s1 = Math.Pow(r, 1.0 / 3.0);
                    double ms2 = temp / 2 - Math.Pow(deviation, 0.5);

                    if (ms2 < 0)
                    {
                        double s2 = Math.Pow(-ms2, 1.0 / 3.0);
                        double x1 = s1 - s2 - b / (3 * a);
                        double x21 = (-(s1 - s2)) / 2 - b / (3 * a);
                        double x22 = (s1 + s2) * (Math.Sqrt(3) / 2);
                        double x31 = (-(s1 - s2)) / 2 - b / (3 * a);
                        double x32 = (s1 + s2) * Math.Sqrt(3) / 2;
                        results[0] = x1;
                        results[1] = x21 + x22 * Math.Sqrt(-1);
                        results[2] = x31 - x32 * Math.Sqrt(-1);
                    }
                    if (ms2 >= 0)
                    {
                        double s2 = Math.Pow(-(-ms2), 1.0 / 3.0);
                        double x1 = s1 + s2 - b / (3 * a);
                        double x21 = (-(s1 + s2)) / 2 - b / (3 * a);
                        double x22 = (s1 - s2) * (Math.Sqrt(3) / 2);
                        double x31 = (-(s1 + s2)) / 2 - b / (3 * a);
                        double x32 = (s1 - s2) * Math.Sqrt(3) / 2;
                        results[0] = x1;
                        results[1] = x21 + x22 * Math.Sqrt(-1);
                        results[2] = x31 - x32 * Math.Sqrt(-1);
                    }
                }


                if (r < 0)
                {
                    double s3 = Math.Pow(-r, 1.0 / 3.0);
                    double temps3 = -s3;
                    double q2 = temp / 2 - Math.Pow(deviation, 0.5);
                    if (q2 < 0)
                    {
                        double s4 = Math.Pow(-q2, 1.0 / 3.0);
                        double x1 = temps3 - s4 - b / (3 * a);
                        double x21 = (-(temps3 - s4)) / 2 - b / (3 * a);
                        double x22 = (temps3 + s4) * (Math.Sqrt(3) / 2);
                        double x31 = (-(temps3 - s4)) / 2 - b / (3 * a);
                        double x32 = (temps3 + s4) * Math.Sqrt(3) / 2;
                        results[0] = x1;
                        results[1] = x21 + x22 * Math.Sqrt(-1);
                        results[2] = x31 - x32 * Math.Sqrt(-1);
                    }
                    if (q2 >= 0)
                    {
                        double s5 = Math.Pow(-(-q2), 1.0 / 3.0);
                        double x1 = temps3 + s5 - b / (3 * a);
                        double x21 = (-(temps3 + s5)) / 2 - b / (3 * a);
                        double x22 = (temps3 - s5) * (Math.Sqrt(3) / 2);
                        double x31 = (-(temps3 + s5)) / 2 - b / (3 * a);
                        double x32 = (temps3 - s5) * Math.Sqrt(3) / 2;
                        results[0] = x1;
                        results[1] = x21 + x22 * Math.Sqrt(-1);
                        results[2] = x31 - x32 * Math.Sqrt(-1);
                    }
                }
            }
            // This also runs when deviation is 0, overwriting what the first branch stored, and
            // puts the same value −(d/a)^(1/3) in all three slots.
            if (deviation == 0 && p == 0 && q == 0)
            {
                double s = Math.Pow(d / a, 1.0 / 3.0) * -1;
                results[0] = s;
                results[1] = s;
                results[2] = s;
            }


            return results;
        }
    }
}
