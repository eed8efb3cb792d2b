using System;

namespace DALSARIO.Geometry.TriangulationAlgo
{
    /// <summary>
    /// Exception thrown when no valid return value is available from Triangulation algorithms
    /// </summary>
    class NonValidReturnException : System.ApplicationException
    {
        /// <summary>
        /// Internal, since neither class has an access modifier; other assemblies can only catch
        /// these as ApplicationException.
        /// </summary>
        public NonValidReturnException() { }
        /// <summary>
        /// Appends a fixed sentence on a new line; the inner-exception overload passes msg
        /// unchanged.
        /// </summary>
        public NonValidReturnException(string msg)
            : base(msg + "\nThere is no valid return value available!")
        {
        }
        public NonValidReturnException(string msg, Exception inner) : base(msg, inner) { }
    }
    /// <summary>
    /// Exception thrown when an invalid geometry data is passed to Triangulation algorithms
    /// </summary>
    class InvalidInputGeometryDataException : System.ApplicationException
    {
        public InvalidInputGeometryDataException() { }
        public InvalidInputGeometryDataException(string msg) : base(msg) { }
        public InvalidInputGeometryDataException(string msg, Exception inner) : base(msg, inner) { }
    }
}
