using DALSARIO.EW3D.Data.Parameters.Layers;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.CrossSections;
using DALSARIO.Road.Data.Parameters.Layers;
using DALSARIO.RenviTra.Engine;
using System;

namespace DALSARIO.Road.Data.Parameters.Output
{
    /// <summary>
    /// Contains the current layers and settings for the configured
    /// output CrossSection details.
    /// </summary>
    public class CrossSectionDetailingParams : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Construct a simple CrossSectionDetailingParams that uses the standard crossection layering.
        /// </summary>
        /// <param name="layers">
        /// The crossection detailing layers that this instance
        /// will use to construct its own layering information.
        /// </param>
        public CrossSectionDetailingParams(CutSectionLayers layers)
        {
            Parameters = new CrossSectionParams();
            RaisePropertyChanged(nameof(Parameters));

            Layers = new CrossSectionLayers(layers);
            RaisePropertyChanged(nameof(Layers));

            // The standard gradient is the default, and it is also the value that saves older than
            // version 3 end up with.
            GradientType = GradientTypes.Ratio;
        }

        /// <summary>
        /// The <see cref="CrossSectionParams"/> that describes the properties
        /// of sections to be drawn.
        /// </summary>
        /*<summary>
        Specifies the parameters that define the major
        features of the generated cross section drawings.
        </summary>*/
        public CrossSectionParams Parameters { get; }

        /// <summary>
        /// The <see cref="CrossSectionLayers"/> that define the layering of
        /// features across the crossection output.
        /// </summary>
        /*<summary>
        Specifies the layers output when generating crossection views.
        </summary>*/
        public CrossSectionLayers Layers { get; }

        /// <summary>
        /// Instructs the gradient selection algorithm to use when
        /// selecting what gradient to output.
        /// </summary>
        public GradientTypes GradientType
        {
            get { return Get<GradientTypes>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Raise this whenever a field is appended to Serialize, and add a matching early return in
        /// Deserialize so older saves still load.
        /// </summary>
        uint IMESSerializable.Version { get { return 3; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The write order must match the read order in Deserialize exactly, because fields are
            // read back by position.
            writer.Write(Parameters);
            writer.Write(Layers);
            writer.Write(GradientType);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Parameters);
            // Saves at version 1 hold only the section parameters, so reading stops here and the
            // layers keep their constructed defaults.
            if (version == 1) { return; }
            reader.ReadObject(Layers);
            // Version 2 added the layers but not the gradient type, so such saves keep the
            // standard gradient set in the constructor.
            if (version == 2) { return; }
            GradientType = reader.ReadEnum<GradientTypes>();
        }
    }
}
