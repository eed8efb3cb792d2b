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
    }
}
