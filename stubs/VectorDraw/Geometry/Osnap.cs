// Stand-in for VectorDraw's object-snap types (VectorDraw.Geometry: OsnapMode, OsnapPoint,
// OsnapPoints). Own code written from the callers.
using System;
using VectorDraw.Generics;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Geometry
{
    /// <summary>Snap kinds, combinable as flags.</summary>
    [Flags]
    public enum OsnapMode
    {
        NONE = 0,
        END = 1,
        MID = 2,
        CEN = 4,
        INS = 8,
        PER = 16,
        NEA = 32,
        APPARENTINTERS = 64,
        NODE = 128,
        QUA = 256,
        TANG = 512,
        INTERS = 1024,
        DISABLE = 8192,
        RelativeCartesianCoord = 16384,
        AllowEchoSnap = 32768,
    }

    /// <summary>A snap point, held in view coordinates.</summary>
    public class OsnapPoint : gPoint
    {
        /// <summary>The coordinate system of the point handed to the constructor.</summary>
        public enum PointCoordSystem { World_Coord, vdRenderCS }

        /// <summary>
        /// A point given in world coordinates is taken to view coordinates with object2viewcs;
        /// one given in render coordinates is kept as it is.
        /// </summary>
        public OsnapPoint(gPoint pt, OsnapMode mode, Matrix object2viewcs, Matrix ecs, PointCoordSystem coordSystem, vdFigure figure, IvdRenderViewProperties view)
            : base(coordSystem == PointCoordSystem.World_Coord && object2viewcs != null ? object2viewcs.Transform(pt) : pt)
        {
            Mode = mode;
            Figure = figure;
        }

        public OsnapMode Mode { get; }
        /// <summary>View coordinates to world ones, as they were when the snap was found.</summary>
        public Matrix View2World { get; set; } = new Matrix();
        public vdFigure Figure { get; }

        /// <summary>Moves the point in place.</summary>
        public void Transform(Matrix mat) => mat.TransformPt(this, this);
    }

    public class OsnapPoints : vdArray<OsnapPoint>
    {
        /// <summary>Which crossing points an intersection snap adds.</summary>
        public enum OsnapCrossPointsAddenum { intersection }

        /// <summary>The render (view) that the snaps are computed for, as the host sets it.</summary>
        public object RenderingObject { get; set; }
    }

    /// <summary>Angular unit settings.</summary>
    public class AUnits
    {
        public enum AUnitType { }
        public enum AZeroSuppression { }
    }

    /// <summary>Linear unit settings.</summary>
    public class LUnits
    {
        public enum LUnitType { }
        public enum LZeroSuppression { }
    }
}

namespace VectorDraw.Geometry.GpcWrapper
{
    /// <summary>How polygon boundaries combine.</summary>
    public enum ClippingOperation { Difference = 0, Intersection = 1, XOr = 2, Union = 3 }
}
