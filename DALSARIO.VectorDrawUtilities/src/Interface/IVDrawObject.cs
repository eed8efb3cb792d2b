/*
 * Gives code inside the assembly access to an object's 3D center point.
 */
using DALSARIO.Geometry;

namespace DALSARIO.VectorDrawUtilities.Interface
{
    internal interface IVDrawObject
    {
        Point3D Center { get; }
    }
}
