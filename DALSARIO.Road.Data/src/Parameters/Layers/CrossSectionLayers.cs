namespace DALSARIO.Road.Data.Parameters.Layers
{
    using EW3D.Data.Parameters.Layers;
    using MiTS.Common.Data.Layers;
    using MiTS.Common.Data.Parameters;
    using Library.Mvvm;
    using Library.Serialization;
    using DALSARIO.Parameters.EW3D;
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>
    /// Wraps the shared CutSectionLayers and adds the Kerb, Drainage and Dimension layers owned by
    /// this instance.
    /// </summary>
    public class CrossSectionLayers : ObservableObject,
                                      IMESSerializable,
                                      ILayers
    {

        #region Private Members

        /// <summary>
        /// This is a shared reference passed to the constructor, so changes made to Cut, Fill,
        /// TopSoil or Scale also show up in the source object.
        /// </summary>
        private CutSectionLayers EWLayers { get; }

        #endregion Private Members
        /*<summary>
        Specifies the layouts of textual features in headers in CutSection
        output.
        </summary>*/
        public LayoutSettings LayoutSettings { get { return EWLayers.LayoutSettings; } }

        /// <summary>
        /// A collection containing all layers that constitute crossectional output.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                // The shared layers come first and the three local layers come last, in the order
                // Kerb, Drainage, Dimension.
                foreach (Layer layer in EWLayers.Layers)
                {
                    yield return layer;
                }
                yield return Kerb;
                yield return Drainage;
                yield return Dimension;
            }
        }

        /// <summary>
        /// The layer that features in cut cross-sections are drawn to.
        /// </summary>
        public Layer Cut
        {
            get { return EWLayers.Cut; }
        }

        /// <summary>
        /// The layer that features in fill cross-sections are drawn to.
        /// </summary>
        public Layer Fill
        {
            get { return EWLayers.Fill; }
        }

        /// <summary>
        /// The layer that features in top-soil depth cross-sections are drawn to.
        /// </summary>
        public Layer TopSoil
        {
            get { return EWLayers.TopSoil; }
        }

        /// <summary>
        /// The layer where the scale for a cross-section is drawn to.
        /// </summary>
        public Layer Scale
        {
            get { return EWLayers.Scale; }
        }

        /// <summary>
        /// The layer that drains features in cross-sections are drawn to.
        /// </summary>
        /*<summary>
        Specifies the layer that slope drainage features that are directly
        linked to display (are associated) are drawn to.
        </summary>*/
        public Layer Drainage
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// For horizontal alignment details a kerb feature can be chosen
        /// to draw to a specific layer to identify it as kerb.
        /// </summary>
        public Layer Kerb
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// The layer that features the dimensional output of a cross-section
        /// is drawn to.
        /// </summary>
        public Layer Dimension
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Construct a crossection layering instance that uses the specified
        /// crossection layering information.
        /// </summary>
        /// <param name="layers">The crossection layers to derive this instance's layering information from.</param>
        public CrossSectionLayers(CutSectionLayers layers)
        {
            // The instance is stored as given, not copied.
            EWLayers = layers;

            //----------------Defaults for additional Layers
            Drainage = new Layer(LineLayerEnum.Drainage.ToString(), Colors.Aqua, isVisible: true) { LineProperties = new LineProperties() };
            Kerb = new Layer(LineLayerEnum.Kerb.ToString(), Colors.DarkGray, isVisible: true) { LineProperties = new LineProperties() };
            // The dimension text defaults to a height of 300, centred horizontally and justified
            // to the bottom.
            Dimension = new Layer(LineLayerEnum.Dimension.ToString(), Colors.Cyan, true) { TextProperties = new TextProperties() { Height = 300, HorizontalJustification = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorCenter, VerticalJustification = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerBottom }, LineProperties = new LineProperties() };
        }

        /// <summary>
        /// From version 3 onwards only the three local layers are written. The shared layers are
        /// saved by their owner.
        /// </summary>
        uint IMESSerializable.Version { get { return 3; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Drainage);
            writer.Write(Kerb);
            writer.Write(Dimension);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version < 3)
            {
                // Saves before version 3 embedded the shared layers in the stream, so they must be
                // consumed to keep later reads aligned.
                reader.ReadObject(EWLayers);
            }

            if(version == 1)
            {
                // Version 1 used the legacy layer types, whose values are copied onto the current
                // layers.
                reader.ReadObject<DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(Drainage);
                reader.ReadObject<DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(Kerb);
                reader.ReadObject<DALSARIO.MiTS.Common.Data.Legacy.TextLayer>().Update(Dimension);
            }
            else
            {
                //Need to target the version they were saved at (v3)
                reader.ReadObject(Drainage);
                // Kerb is written after Drainage, so the reads must follow that same order.
                reader.ReadObject(Kerb);
                reader.ReadObject(Dimension);
            }

            /*As we have added a few layers after having used this
             in cutfill where it doesn't need these, for backward
             compatibility we need to initialise any missing layers*/
            SerializationHelper.EnsureProperties(Layers, new CrossSectionLayers(new CutSectionLayers()).Layers);
        }
    }
}
