/*
 * Lists four set operations: difference, intersection, exclusive-or, union.
 */
namespace DALSARIO.Geometry.Gpc
{
    enum GpcOperation
    {
        Difference,
        Intersection,
        XOr, 
        Union
    }
    
}
