/*
 * A ray that also records whether it sits at the start or the end of a slanted section; all ray
 * behaviour comes from RayShapeEnhance.
 */
namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
    using DigitalRune.Geometry.Shapes;
    using DALSARIO.Geometry;

    internal class RayShapeSlantedEnhance : RayShapeEnhance
    {
        public enum SlantedPosition
        {
            Start,
            End,
        }


        public SlantedPosition SlantPos { get; private set; }

        public RayShapeSlantedEnhance(CompositePlane compositePlane, SlantedPosition slantedPosition, Point3D startPt, Point3D direction, double length) :
            base(compositePlane, startPt, direction, length)
        {
            this.SlantPos = slantedPosition;
        }
    }
}
