using System;

namespace DALSARIO.EW3D.EWEngine
{
    /// <summary>
    /// Used to throw when we need to stop and nofity the user
    /// </summary>
    public class PlatformUndefinedException : Exception
    {
        public PlatformUndefinedException(string message) : base(message)
        {   
        }

        /// <summary>
        /// Chains to the message constructor with an empty message.
        /// </summary>
        public PlatformUndefinedException() : this(string.Empty)
        {
        }
    }
}
