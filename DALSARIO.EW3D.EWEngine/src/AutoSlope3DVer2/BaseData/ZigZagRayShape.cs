/*
 * A DigitalRune ray that walks a zig-zag path one segment at a time, taking each segment's
 * direction and length from a PointersDirection. Double-precision copies of origin, direction and
 * length are kept. Each setter also writes the float base properties, so both views stay in step.
 */
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
    internal class ZigZagRayShape : RayShape
    {
        private Point3D _startPtD;
        private Point3D _directionD;
        private double _lengthD;

        public Vector3F EndRayWorldCoordinate { get; set; }

        public PointersDirection Directions { get; private set; }

        public Point3D StartPtD
        {
            get
            { return _startPtD; }
            set
            {
                _startPtD = value;
                this.Origin = StupidConvertor.Convert(_startPtD);
            }
        }

        public Point3D DirectionD
        {
            get
            { return _directionD; }
            set
            {
                _directionD = value;
                this.Direction = StupidConvertor.Convert(_directionD);
            }
        }

        public double LengthD
        {
            get
            { return _lengthD; }
            set
            {
                _lengthD = value;
                this.Length = (float)LengthD;
            }
        }

        /// <summary>
        /// Starts along the pointer's current segment, using its normalized direction and its
        /// length.
        /// </summary>
        public ZigZagRayShape(PointersDirection directionPtr, Point3D startPt)
            : this(directionPtr, startPt, directionPtr.Current.Direction.Normalize(), directionPtr.Current.Length)
        {

        }

        public ZigZagRayShape(PointersDirection directionPtr, Point3D startPt, Point3D direction, double length)
            : base(StupidConvertor.Convert(startPt), StupidConvertor.Convert(direction), (float)length)
        {
            LengthD = length;
            StartPtD = startPt;
            DirectionD = direction;
            this.Directions = directionPtr;
        }

        /// <summary>
        /// The new start is computed from the old segment before direction and length are
        /// overwritten, so the segments join end to end. Reordering these lines would break that
        /// chain.
        /// </summary>
        public void MoveNext()
        {
            Directions.MoveNext();
            StartPtD = EndPosition();
            DirectionD = Directions.Current.Direction;
            LengthD = Directions.Current.Length;
        }

        public Point3D StartPosition()
        {
            return StartPtD;
        }

        /// <summary>
        /// Start plus length times direction: start (0,0,0), direction (1,0,0) and length 5 give
        /// (5,0,0).
        /// </summary>
        public Point3D EndPosition()
        {
            return LengthD * DirectionD + StartPtD;
        }
    }
}
