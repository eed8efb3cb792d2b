/*
 * Holds the three display layers for watershed output: watershed colours, arrows and streamlines.
 * The constructor creates each layer with its default colours and line settings. Serialization
 * writes the three layers in that order and reads them back into the existing layer objects. After
 * reading, version 1 arrow settings are reset and the layers are checked against a freshly built
 * default set.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using System.Collections.Generic;
using System.Windows.Media;

namespace DALSARIO.EW3D.Data.Parameters.Layers
{
    public class WatershedLayers : ObservableObject, IMESSerializable
    {
        public uint Version
        {
            get
            {
                return 2;
            }
        }

        public WatershedLayers()
        {
            Watershed = new MultiColorLayer("Watershed", new ColorGradient(Colors.LightSkyBlue, Colors.LightSalmon));
            Arrow = new MultiColorLayer("Arrow", new SingleColor(Colors.White))
            {
                LineProperties = new LineProperties()
                {
                    Scale = 50,
                    ArrowSize = 7000,
                    IsArrowSizeAvailable = true
                }
            };

            StreamLine = new MultiColorLayer("Streamline", new SingleColor(Colors.DarkBlue))
            {
                LineProperties = new LineProperties()
                {
                    PenStyle = LineEnum.PenStyleConstant.DASHED,
                    Scale = 50,
                    Weight = LineEnum.ConstLineWeight.LW_9
                }
            };
        }

        public MultiColorLayer Watershed
        {
            get { return Get<MultiColorLayer>(); }
            set { Set(value); }
        }

        public MultiColorLayer Arrow
        {
            get { return Get<MultiColorLayer>(); }
            set { Set(value); }
        }

        public MultiColorLayer StreamLine
        {
            get { return Get<MultiColorLayer>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Yields the layers in the same order that Serialize writes them, so the sequence lines up
        /// with the Layers of another instance.
        /// </summary>
        public IEnumerable<MultiColorLayer> Layers
        {
            get
            {
                yield return Watershed;
                yield return Arrow;
                yield return StreamLine;
            }
        }

        /// <summary>
        /// Gives version 1 data the same arrow size, scale and arrow-size flag that the constructor
        /// sets, replacing whatever was read.
        /// </summary>
        void CorrectionForArrowLayer(uint version)
        {
            if (version == 1)
            {
                Arrow.LineProperties.ArrowSize = 7000;
                Arrow.LineProperties.Scale = 50;
                Arrow.LineProperties.IsArrowSizeAvailable = true;
            }
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads into the objects the constructor created instead of replacing them.
            try
            {
                reader.ReadObject(Watershed);
                reader.ReadObject(Arrow);
                reader.ReadObject(StreamLine);
            }
            finally
            {
                // This runs in finally so the corrections happen even when reading throws
                // part-way; the exception still propagates afterwards.
                CorrectionForArrowLayer(version);
                // A new WatershedLayers supplies the default layers, in the same order as this
                // instance's layers.
                SerializationHelper.EnsureProperties(Layers, new WatershedLayers().Layers);
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Watershed);
            writer.Write(Arrow);
            writer.Write(StreamLine);
        }
    }
}
