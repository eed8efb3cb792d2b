/*
 * Holds a platform edge's slope polygons grouped into layers, with indexing and enumeration passed
 * straight through to Layers. Type is an optional parallel table of per-polygon type overrides.
 */
using System.Collections;
using System.Collections.Generic;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
    public class SlopePerPlatformLineInfo : IEnumerable<List<Polygon3D>>
    {
        public Line3D BaseLineDirectionRef { get; set; }

        public List<List<Polygon3D>> Layers { get; set; }

        /// <summary>
        /// Starts empty. The sub-platform builder reads it only when it is non-empty, and then
        /// expects it to match Layers in shape, as Type[i][j] per polygon.
        /// </summary>
        public List<List<SubPlatformType?>> Type { get; private set; }

        public SlopePerPlatformLineInfo(Line3D baseLineDirectionRef, List<List<Polygon3D>> polygons)
        {
            this.BaseLineDirectionRef = baseLineDirectionRef;
            this.Layers = polygons;
            this.Type = new List<List<SubPlatformType?>>();
        }

        public List<Polygon3D> this[int i]
        {
            get { return Layers[i]; }
            set { Layers[i] = value; }
        }

        public int Count { get { return Layers.Count; } }


        public IEnumerator<List<Polygon3D>> GetEnumerator()
        {
            return ((IEnumerable<List<Polygon3D>>)Layers).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
