/*
 * Derives from KeyNotFoundException, so handlers for that base type also catch unknown isochrone
 * durations.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    [Serializable]
    public sealed class IsochroneDurationNotFoundException : KeyNotFoundException
    {
        public IsochroneDurationNotFoundException()
        {
        }

        public IsochroneDurationNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Serialization constructor paired with [Serializable], used to rebuild the exception from
        /// SerializationInfo.
        /// </summary>
        public IsochroneDurationNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
