/*
 * Collector with one Collect overload per VectorDraw entity type; callers pass entities through
 * the matching overload, and Get returns the items of type T.
 */
using System.Collections.Generic;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.Data.Import
{
    internal interface IEntityCollector<out T>
    {
        void Collect(vdLine line);

        void Collect(vdPolyline polyline);

        void Collect(vdPoint point);

        void Collect(vdCircle circle);

        void Collect(vdText text);

        void Collect(vdMText text);

        /// <summary>
        /// C# picks overloads at compile time, so this one receives entities whose static type is
        /// only vdFigure.
        /// </summary>
        void Collect(vdFigure figure);

        void Collect(vdInsert insert);

        IEnumerable<T> Get();
    }
}
