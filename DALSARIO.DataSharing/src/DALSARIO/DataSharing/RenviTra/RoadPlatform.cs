using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.DataSharing.RenviTra
{
    /// <summary>
    /// Road platform data structure
    /// </summary>
    public class RoadPlatform
    {

        private List<Polygon3D> polys;
        private List<bool[]> edgesSlope;

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="id"></param>
        /// <param name="polygons"></param>
        public RoadPlatform(int id, IList<Polygon3D> polygons)
        {
            this.ID = id;
            // The polygon list is copied, so later changes to the caller's list do not affect this
            // platform, although the Polygon3D objects themselves are shared.
            this.polys = new List<Polygon3D>(polygons);
            this.edgesSlope = new List<bool[]>();
        }

        /// <summary>
        /// 初始化对象(带边坡信息)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="polygons"></param>
        public RoadPlatform(int id, IList<Polygon3D> polygons,IList<bool[]> slopes)
        {
            this.ID = id;
            this.polys = new List<Polygon3D>(polygons);
            // Each slope array belongs to the polygon at the same index in Definition, and that
            // pairing is what the XML save and load rely on.
            this.edgesSlope = new List<bool[]>(slopes);
        }

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="id"></param>
        /// <param name="mark"></param>
        /// <param name="polygons"></param>
        public RoadPlatform(int id, string mark, IList<Polygon3D> polygons, IList<bool[]> slopes,double thickness)
            :this(id , polygons , slopes)
        {
            this.Mark = mark;
            // Thickness is -1 when the source file had none; the surveyor-point loader stores it
            // divided by 1000.
            this.Thickness = thickness;
       
        }

        /// <summary>
        /// The platform id, this value should be unique.
        /// </summary>
        public int ID { get; internal set; }

        /// <summary>
        ///  A description string for the platform.
        /// </summary>
        public string Mark { get; internal set; }

        /// <summary>
        /// Geometry description of the platform.
        /// </summary>
        public IList<Polygon3D> Definition
        {
            // This returns the internal list itself, so callers can change the platform's polygons
            // through it.
            get { return this.polys; }
        }

        public IList<bool[]> Slopes
        {
            get { return this.edgesSlope; }
        }

        public double Thickness { get; set; }

    }
}
