/*
 * Holds the ten layers used for cut and fill contour output, plus a LayoutSettings object, and
 * saves and restores them in a versioned binary form. The constructor gives every layer its
 * default name, colour, text height or line weight. The Layers property lists the ten layers in a
 * fixed order that differs from the serialized order. Deserialize reads only the sections that the
 * stored version contains, leaving later layers at their constructor defaults. It then always
 * hands the current layers and a fresh default set to SerializationHelper.EnsureProperties.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.MiTS.Common.Data.Layers;
using ContourLayer = DALSARIO.Parameters.EW3D.CutFillContourLayers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using Legacy = DALSARIO.MiTS.Common.Data.Legacy;


namespace DALSARIO.EW3D.Data.Parameters.Layers
{
    /// <summary>
    /// This class maintains the 3D layout Cut and Fill layers settings.
    /// </summary>
    public class CutFillContourLayers : ObservableObject, IMESSerializable, ILayers
    {
        /// <summary>
        /// Gets an enumerable collection of valid layers to export to File
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                // Each enumeration reads the properties again, so it reflects the layer instances
                // current at that time. LayoutSettings is not a Layer and is not yielded here.
                yield return Cut;
                yield return CutHeight;
                yield return Fill;
                yield return FillDepth;
                yield return Platform;
                yield return Grid;
                yield return Boundary;
                yield return CutAreaBoundaries;
                yield return FillAreaBoundaries;
                yield return Mesh;
            }
        }

        /// <summary>
        /// Gets Cut contour layer
        /// </summary>
        public Layer Cut
        {
            // Every layer setter is private and is called only from the constructor.
            // Deserialization reads into the existing instances instead of replacing them.
            get => Get<Layer>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets Fill contour layer
        /// </summary>
        public Layer Fill
        {
            get => Get<Layer>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets Platform contour layer
        /// </summary>
        public Layer Platform
        {
            get => Get<Layer>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets Mesh contour layer
        /// </summary>
        public Layer Mesh
        {
            get => Get<Layer>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the boundaries of the cut-fill
        /// </summary>
        public Layer Boundary
        {
            get => Get<Layer>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the cut area boundaries
        /// </summary>
        public Layer CutAreaBoundaries
        {
            get => Get<Layer>(); 
            private set => Set(value);

        }

        /// <summary>
        /// Gets the fill area boundaries
        /// </summary>
        public Layer FillAreaBoundaries
        {
            get => Get<Layer>();
            private set => Set(value);

        }

        /// <summary>
        /// Gets Grid contour layer
        /// </summary>
        public Layer Grid
        {
            get => Get<Layer>();
            private set => Set(value);
        }


        /// <summary>
        /// Gets CutHeight contour layer
        /// </summary>
        public Layer CutHeight
        {
            get => Get<Layer>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets FillDepth Text layer
        /// </summary>
        public Layer FillDepth
        {
            get => Get<Layer>();
            private set => Set(value);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CutFillContourLayers()
        {
            // Layer names are the ContourLayer enum member names from ToString, so renaming an
            // enum member changes the stored layer name.
            Cut = new Layer(ContourLayer.Cut.ToString(), Colors.Blue, true);
            // Fill uses RGB 255, 192, 203, set explicitly rather than through a named colour.
            Fill = new Layer(ContourLayer.Fill.ToString(), Color.FromRgb(255, 192, 203), true);
            // Only Platform, CutHeight, FillDepth and Mesh get TextProperties. Their heights are
            // 2000, 1000, 1000 and 500.
            Platform = new Layer(ContourLayer.Platform.ToString(), Colors.White, true) { TextProperties = new TextProperties { Height = 2000 } };
            Grid = new Layer(ContourLayer.Grid.ToString(), Colors.White, true);
            CutHeight = new Layer(ContourLayer.CutHeight.ToString(), Colors.White, true) { TextProperties = new TextProperties { Height = 1000 } };
            FillDepth = new Layer(ContourLayer.FillDepth.ToString(), Colors.White, true) { TextProperties = new TextProperties { Height = 1000 } };
            Boundary = new Layer(ContourLayer.Boundary.ToString(), Colors.White, true);
            // The name comes from ContourLayer.CutArea, not CutAreaBoundaries. Both area-boundary
            // layers start hidden with line weight LW_30.
            CutAreaBoundaries = new Layer(ContourLayer.CutArea.ToString(), Colors.Red, true)
            {
                LineProperties = new LineProperties {Weight = LineEnum.ConstLineWeight.LW_30},
                IsVisible = false
            };
            FillAreaBoundaries = new Layer(ContourLayer.FillArea.ToString(), Colors.Azure, true)
            {
                LineProperties = new LineProperties { Weight = LineEnum.ConstLineWeight.LW_30 },
                IsVisible = false
            };
            Mesh = new Layer(ContourLayer.Mesh.ToString(), Colors.White, true) { TextProperties = new TextProperties { Height = 500 } };
            // The property has no setter, so Deserialize can only fill this instance in place with
            // ReadObject.
            LayoutSettings = new LayoutSettings();
        }

        /// <summary>
        /// Gets Layout Settings
        /// </summary>
        public LayoutSettings LayoutSettings { get; }
        
        #region Serialization

        /// <summary>
        /// Serialization/Deserialization version
        /// </summary>
        uint IMESSerializable.Version => 5;

        /// <summary>
        /// Serializes the Cut-Fill contour layers
        /// </summary>
        /// <param name="writer">The serializer</param>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // This order must match the version 5 branch of Deserialize. LayoutSettings is written
            // between FillDepth and Boundary, not at the end.
            writer.Write(Cut);
            writer.Write(Fill);
            writer.Write(Platform);
            writer.Write(Grid);
            writer.Write(CutHeight);
            writer.Write(FillDepth);
            writer.Write(LayoutSettings);
            writer.Write(Boundary);
            writer.Write(CutAreaBoundaries);
            writer.Write(FillAreaBoundaries);
            writer.Write(Mesh);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                // Version 1 data holds legacy objects. Each one is read and its Update is applied
                // to the matching current layer. Platform, CutHeight and FillDepth are read as
                // Legacy.TextLayer, and the rest as Legacy.Layer.
                if (version == 1)
                {
                    reader.ReadObject<Legacy.Layer>().Update(Cut);
                    reader.ReadObject<Legacy.Layer>().Update(Fill);
                    reader.ReadObject<Legacy.TextLayer>().Update(Platform);
                    reader.ReadObject<Legacy.Layer>().Update(Grid);
                    reader.ReadObject<Legacy.TextLayer>().Update(CutHeight);
                    reader.ReadObject<Legacy.TextLayer>().Update(FillDepth);
                }
                else
                {
                    // From version 2 on, the six base layers are read directly into the existing
                    // objects in the same order they are written.
                    reader.ReadObject(Cut);
                    reader.ReadObject(Fill);
                    reader.ReadObject(Platform);
                    reader.ReadObject(Grid);
                    reader.ReadObject(CutHeight);
                    reader.ReadObject(FillDepth);
                }

                // Each early return marks where an older format ends. For example, version 3 data
                // reads the six layers and LayoutSettings, then returns. Boundary, both
                // area-boundary layers and Mesh then keep their defaults.
                if (version <= 2) return;
                reader.ReadObject(LayoutSettings);

                if (version <= 3) return;
                // Boundary and the two area-boundary layers were added in version 4, and Mesh in
                // version 5.
                reader.ReadObject(Boundary);
                reader.ReadObject(CutAreaBoundaries);
                reader.ReadObject(FillAreaBoundaries);

                if (version <= 4) return;
                reader.ReadObject(Mesh);
            }
            finally
            {
                // The finally block runs after an early return and after a failed read alike. A
                // new CutFillContourLayers is built only so that its default Layers can be passed
                // alongside the loaded ones.
                SerializationHelper.EnsureProperties(Layers, new CutFillContourLayers().Layers);
            }
        }
        #endregion
    }
}
