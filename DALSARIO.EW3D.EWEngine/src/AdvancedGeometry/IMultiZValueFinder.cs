using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    /// <summary>
    /// Find z Value for Multiple Platform when generating the suitable inflation for each platform slope
    /// </summary>
    public interface IMultiZValueFinder : IZValueFinder
    {
        /// <summary>
        /// A single point may lie under several platforms, so it returns one Z value for each of
        /// them.
        /// </summary>
        List<double> FindZMultiple(PointD pt);
        /// <summary>
        /// platformIndexs matches the returned Z list one for one.
        /// </summary>
        List<double> FindZMultiple(PointD pt,out List<int> platformIndexs);
    }
}
