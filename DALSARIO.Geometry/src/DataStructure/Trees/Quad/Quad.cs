/*
 * Bounded objects report bounds changes; Direction names four quadrants.
 */
using System;

namespace DALSARIO.Geometry.DataStructure.Trees.Quad
{
   public interface IQuadObject
   {
       RectangleD Bounds { get; }
       event EventHandler BoundsChanged;
   }

   public enum Direction
    {
        NW,
        NE,
        SW,
        SE
    }
}
