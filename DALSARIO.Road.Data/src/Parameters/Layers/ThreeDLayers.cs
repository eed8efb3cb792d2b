/*
 * Exposes the layers of the 3D layer set passed to the constructor through IThreeDLayers, reading
 * that set's Layers afresh on each enumeration.
 */
using System.Collections.Generic;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.Road.Data.Parameters.Layers
{
    public class ThreeDLayers : IThreeDLayers
    {
        private readonly DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers _ewLayers;

        public IEnumerable<MultiColorLayer> Layers
        {
            get
            {
                foreach (var l in _ewLayers.Layers) yield return l;
            }
        }

        public ThreeDLayers(DALSARIO.EW3D.Data.Parameters.Layers.ThreeDLayers ewLayers)
        {
            _ewLayers = ewLayers;
        }
    }
}
