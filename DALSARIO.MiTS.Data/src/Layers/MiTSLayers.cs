/*
 * Holds a single platform layer passed in by the caller, and GetAllLayers lazily yields just that
 * one layer on each enumeration.
 */
using DALSARIO.MiTS.Common.Data.Layers;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Data.Layers
{
    public class MiTSLayers : Data.Parameters.IInputLayers
    {

        public MiTSLayers(ILayer pondPlatformLayer)
        {
            Platform = pondPlatformLayer;
        }

        public ILayer Platform { get; }

        /// <inheritdoc />
        public IEnumerable<ILayer> GetAllLayers()
        {
            yield return Platform;
        }
    }
}
