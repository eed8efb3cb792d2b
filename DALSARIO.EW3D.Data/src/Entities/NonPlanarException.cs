/*
 * Defines an exception type with only a parameterless constructor, carrying no message or extra
 * data.
 */
using System;

namespace DALSARIO.EW3D.Data.Entities
{
    public class NonPlanarException : Exception
    {
        public NonPlanarException() { }
    }
}
