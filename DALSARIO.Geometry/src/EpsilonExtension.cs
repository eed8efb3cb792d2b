using System;

namespace DALSARIO.Geometry
{
    public static class EpsilonExtension
    {
        /// <summary>
        /// Epsilon.IsValueZero as an extension: zero within the shared Epsilon.Value.
        /// </summary>
        public static bool IsValueZero(this double number)
        {
            return Epsilon.IsValueZero(number);
        }

        /// <summary>
        /// Epsilon.WithValue as an extension: runs the action with this tolerance as Epsilon.Value.
        /// </summary>
        public static T WithValue<T>(this double eps, Func<T> action)
        {
            return Epsilon.WithValue(eps, action);
        }
    }
}
