using System;

namespace DALSARIO.Geometry
{
    /// <summary>
    /// Process-wide tolerance helper. Value is shared by every caller that does not pass an
    /// explicit tolerance, so changing it affects all such comparisons at once.
    /// </summary>
    public struct Epsilon
    {
        private static double _epsilon = 0.01;
        public static readonly double DefaultValue = 0.01;

        public static double Value
        {
            get
            {
                return _epsilon;
            }
            set
            {
                lock (_lock)
                {
                    _epsilon = value;
                }
            }
        }

        /// <summary>
        /// Uses the current shared Value, so the result depends on any WithValue scope active at
        /// call time.
        /// </summary>
        public static bool IsValueZero(double number)
        {
            return IsValueZero(number, Value);
        }

        public static bool IsValueZero(double number, double tol)
        {
            // With a zero tolerance the open interval (-0, 0) is empty, so exact zero is
            // special-cased to still count as zero.
            if (number == 0 && tol == 0) return true;
            return number > -tol && number < tol;
        }

        //
        // Summary:
        //     Determines whether the specified number is greater than zero and less than one.
        //
        // Parameters:
        //   number:
        //     The number to compare.
        //
        // Returns:
        //     true if number is greater than zero and less than one; otherwise, false.
        public static bool IsBetween(double number)
        {
            // Exclusive on both ends with a margin: with Value 0.01, only numbers strictly between
            // 0.01 and 0.99 pass.
            return number > Value && number < 1.0 - Value;
        }

        //
        // Summary:
        //     Determines whether the specified number is greater than or equal to zero and
        //     less than or equal to one.
        //
        // Parameters:
        //   number:
        //     The number to compare.
        //
        // Returns:
        //     true if number is greater than or equal to zero and less than or equal to one;
        //     otherwise, false.
        public static bool IsBetweenInclusive(double number)
        {
            // Widened rather than exact: with Value 0.01, anything strictly between -0.01 and 1.01
            // passes.
            return number > 0.0 - Value && number < 1.0 + Value;
        }

        public static bool IsBetweenInclusive(double number, double start, double end)
        {
            return IsBetweenInclusive(number, start, end, Value);
        }

        public static bool IsBetweenInclusive(double number, double start, double end, double tolerance)
        {
            return number > start - tolerance && number < end + tolerance;
        }

        public static bool IsEqual(double val1, double val2, double tol)
        {
            // Strict comparison, so a tolerance of zero never reports equality, not even for
            // identical values.
            return Math.Abs(val1 - val2) < tol;
        }

        public static bool IsNotEqual(double val1, double val2, double tol)
        {
            return !IsEqual(val1, val2, tol);
        }

        public static bool IsEqualAbsolute(double val1, double val2, double tol)
        {
            // Compares magnitudes only, so 2 and -2 count as equal.
            return IsEqual(Math.Abs(val1), Math.Abs(val2), tol);
        }

        public static bool IsEqual(PointD pt1, PointD pt2, double tol)
        {
            return IsEqual(pt1.X, pt2.X, tol) && IsEqual(pt1.Y, pt2.Y, tol);
        }

        public static bool IsEqual(Point3D pt1, Point3D pt2, double tol)
        {
            return IsEqual(pt1.X, pt2.X, tol) && IsEqual(pt1.Y, pt2.Y, tol) && IsEqual(pt1.Z, pt2.Z, tol);
        }

        /// <summary>
        /// Guards both the Value setter and whole WithValue scopes; it is a Monitor lock, so the
        /// setter call inside WithValue re-enters it on the same thread.
        /// </summary>
        private static readonly object _lock = new object();

        public static void WithValue(double eps, Action action)
        {
            // The dummy object only adapts an Action to the Func overload.
            WithValue(eps, () =>
            {
                action();
                return new object();
            });
        }

        /// <summary>
        /// Holds the lock for the whole action so other threads cannot set Value mid-scope. Readers
        /// of Value do not take the lock and may still see the temporary value.
        /// </summary>
        public static T WithValue<T>(double eps, Func<T> action)
        {
            lock (_lock)
            {
                var current = Value;
                try
                {
                    Value = eps;
                    return action();
                }
                finally
                {
                    // Restored in finally so an exception from the action does not leave the
                    // temporary tolerance in place.
                    Value = current;
                }
            }
        }
    }
}
