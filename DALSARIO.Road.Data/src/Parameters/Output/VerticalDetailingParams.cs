namespace DALSARIO.Road.Data.Parameters.Output
{
    using System;
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Library.Serialization;
    using DALSARIO.Parameters.Road;
    using DALSARIO.Road.Data.Parameters.Layers;

    /// <summary>
    /// Groups the long-section parameters, layers, table and curve label settings.
    /// </summary>
    public class VerticalDetailingParams : ObservableObject, IMESSerializable
    {
        public VerticalDetailingParams()
        {
            Parameters = new VerticalOutputParams();
            RaisePropertyChanged(nameof(Parameters));

            Layers = new VerticalOutputLayers();
            RaisePropertyChanged(nameof(Layers));

            Table = new VerticalTableParams();
            RaisePropertyChanged(nameof(Table));

            VerticalCurveLabelerParms = new VerticalCurveLabelerParams();
            RaisePropertyChanged(nameof(VerticalCurveLabelerParms));
        }

        /// <summary>
        /// The <see cref="VerticalOutputParams"/> that specifies
        /// the parameters used to output vertical output details
        /// from a drawing perspective.
        /// </summary>
        /*<summary>
        Specifies the parameters that define the major features
        of the generated longitudinal vertical view.
        </summary>*/
        public VerticalOutputParams Parameters { get; }

        /// <summary>
        /// The <see cref="VerticalOutputLayers"/> that specify
        /// the layers that define how features are drawn.
        /// </summary>
        public VerticalOutputLayers Layers { get; }

        /// <summary>
        /// The table format used to describe the drawing
        /// of the detail table in vertical detailing.
        /// </summary>
        public VerticalTableParams Table { get; }

        /// <summary>
        /// Defines the options related to the vertical curve label drawn
        /// to the User's drawing.
        /// </summary>
        public VerticalCurveLabelerParams VerticalCurveLabelerParms { get; }

        /// <summary>
        /// Version 2 appended the curve labeler, so a new field needs version 3 and a matching
        /// check in Deserialize.
        /// </summary>
        uint IMESSerializable.Version { get { return 2; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Parameters);
            writer.Write(Layers);
            writer.Write(Table);
            writer.Write(VerticalCurveLabelerParms);
        }


        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Parameters);
            reader.ReadObject(Layers);
            reader.ReadObject(Table);

            // Version 1 saves have no labeler data, so the default labeler settings are kept.
            if(version == 1) { return; }
            reader.ReadObject(VerticalCurveLabelerParms);
        }
    }
}
