namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// PointCloud
    /// </summary>
    public class VPointCloud : VGeometry
    {

        // constructor
        public VPointCloud(VectorDraw.Professional.vdFigures.vdPointCloud f) : base(f) { }


        // the internal PointCloud object
        public VectorDraw.Professional.vdFigures.vdPointCloud Me { get { return primary as VectorDraw.Professional.vdFigures.vdPointCloud; } }

        /// <summary>
        /// add a point
        /// </summary>
        public void AddPoints(double x, double y, double z)
        {
            // Each call appends a single point, despite the plural name; there is no check for
            // duplicates.
            Me.points.Add(x, y, z);
        }

        /// <summary>
        /// Layer
        /// </summary>
        public VectorDraw.Professional.vdPrimaries.vdLayer Layer { get { return Me.Layer; } set { Me.Layer = value; } }

        /// <summary>
        /// size of the point
        /// </summary>
        public int PointSize { get { return Me.PointSize; } set { Me.PointSize = value; } }
    }

}
