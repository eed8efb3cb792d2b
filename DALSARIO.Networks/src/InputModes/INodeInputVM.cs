/*
 * Adds a node at a position within a tolerance and returns a bool.
 */
using DALSARIO.Geometry;

namespace DALSARIO.Networks.InputModes
{
    public interface INodeInputVM
    {
        bool AddNode(PointD position, double tolerance);
    }
}
