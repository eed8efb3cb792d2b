using System;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// This is the base exception for programming error inside this project.
    /// </summary>
    public class ProjectOperationException : ApplicationException
    {
        /// <summary>
        /// Creates a new instance of the exception.
        /// </summary>
        public ProjectOperationException() { }

        /// <summary>
        /// Creates a new instance of the exception.
        /// </summary>
        public ProjectOperationException(string message) : base(message) { }

        /// <summary>
        /// Creates a new instance of the exception.
        /// </summary>
        public ProjectOperationException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// This exception is thrown when an entity overlaps with another.
    /// </summary>
    public class ProjectOperationEntityOverlapException : ProjectOperationException
    {
        /// <summary>
        /// Creates a new instance of the exception.
        /// </summary>
        public ProjectOperationEntityOverlapException(string message) : base("The entity overlaps with another. " + message) { }
    }

    /// <summary>
    /// This exception is thrown when an non-connected entities are added to the project, i.e. not one point apart.
    /// </summary>
    public class ProjectOperationNonConnectedEntitiesException : ProjectOperationException
    {
        /// <summary>
        /// Creates a new instance of the exception.
        /// </summary>
        public ProjectOperationNonConnectedEntitiesException(string message) : base("The entities are not connected. " + message) { }
    }
}
