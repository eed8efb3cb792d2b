/*
 * Keeps one platform layer behind Platform. The Obsolete attribute's true flag turns every use of
 * this class into a compile error.
 */
using DALSARIO.EW3D.Data.Parameters.Layers;
using DALSARIO.MiTS.Common.Data.Layers;
using System;

namespace DALSARIO.MiTS.Data.Parameters
{


    [Obsolete("not used for the time being", true)]
    public class PondPlatformInputLayers : IInputLayers
    {
        public PondPlatformInputLayers(Layer pondPlatformLayer)
        {
            Platform = pondPlatformLayer;
        }

        public ILayer Platform { get; }
    }
}
