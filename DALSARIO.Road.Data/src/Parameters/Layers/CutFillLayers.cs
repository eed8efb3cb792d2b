/*
 * Exposes cut, fill, platform and boundary layers by delegating every getter to one contour-layer
 * object built in the constructor, and saves and loads that object as a single nested entry.
 * Layers yields only cut, fill and platform, so the three boundary layers are reached only through
 * their own properties.
 */
namespace DALSARIO.Road.Data.Parameters.Layers
{
    using EW3D.Data.Parameters.Layers;
    using Library.Serialization;
    using MiTS.Common.Data.Layers;
    using MiTS.Common.Data.Parameters;
    using System.Collections.Generic;

    public class CutFillLayers : Library.Mvvm.ObservableObject,
                                 IMESSerializable,
                                 ILayers
    {
        /// <summary>
        /// Readonly and filled in place by Deserialize, so the getters show the loaded values
        /// without this field being reassigned.
        /// </summary>
        private readonly CutFillContourLayers _layers;

        public IEnumerable<Layer> Layers
        {
            get 
            {
                yield return Cut;
                yield return Fill;
                yield return Platform;
            }
        }

        public Layer Cut { get { return _layers.Cut; } }
        public Layer Fill { get { return _layers.Fill; } }
        public Layer Platform { get { return _layers.Platform; } }
        public Layer Boundary { get { return _layers.Boundary; } }
        public Layer CutAreaBoundaries { get { return _layers.CutAreaBoundaries; } }
        public Layer FillAreaBoundaries { get { return _layers.FillAreaBoundaries; } }

        public CutFillLayers()
        {
            _layers = new CutFillContourLayers();
        }

        uint IMESSerializable.Version { get { return 1; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(_layers);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The version argument is not checked; Serialize writes only this one nested object,
            // matching Version 1.
            reader.ReadObject(_layers);
        }
    }
}
