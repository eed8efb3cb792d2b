using System;

namespace DALSARIO.Library.Serialization.Utilities
{
    /// <summary>
    /// Generic exception that is throw whenever something goes wrong during data (de-)serialization.
    /// </summary>
    public class SerializationException : Exception
    {
        /// <summary>
        /// Thrown for failures detected while reading or writing data.
        /// </summary>
        public SerializationException(string message)
            : base(message)
        {
        }

        public SerializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
