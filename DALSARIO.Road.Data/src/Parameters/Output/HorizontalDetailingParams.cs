namespace DALSARIO.Road.Data.Parameters.Output
{
    using System;
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Library.Serialization;
    using DALSARIO.Parameters.Road;
    using DALSARIO.Road.Data.Parameters.Layers;

    /// <summary>
    /// Groups the plan-view settings, the detail table and the plan and outline layers for
    /// horizontal detailing.
    /// </summary>
    public class HorizontalDetailingParams : ObservableObject, IMESSerializable
    {
        public HorizontalDetailingParams()
        {
            Parameters = new HorizontalOutputParams();
            RaisePropertyChanged(nameof(Parameters));

            Table = new OutlineTableParams();
            RaisePropertyChanged(nameof(Table));

            PlanLayers = new HorizontalPlanLayers();
            RaisePropertyChanged(nameof(PlanLayers));

            OutlineLayers = new HorizontalOutlineLayers();
            RaisePropertyChanged(nameof(OutlineLayers));
        }

        /// <summary>
        /// The <see cref="HorizontalOutputParams"/> that specifies
        /// the parameters used to output horizontal output details
        /// from a drawing perspective.
        /// </summary>
        /*<summary>
        Specifies the parameters that define the
        major features of the generated plan view.
        </summary>*/
        public HorizontalOutputParams Parameters { get; }

        /// <summary>
        /// The <see cref="HorizontalPlanLayers"/> that specify
        /// the layers that define how features are drawn.
        /// </summary>
        public HorizontalPlanLayers PlanLayers { get; }

        /// <summary>
        /// The <see cref="HorizontalOutlineLayers"/> which define
        /// the layers that are drawn in smaller plan views on crossections.
        /// </summary>
        public HorizontalOutlineLayers OutlineLayers { get; }

        /// <summary>
        /// The table format used to describe the drawing
        /// of the detail table in horizontal detailing.
        /// </summary>
        public OutlineTableParams Table { get; }

        /// <summary>
        /// Nested objects carry their own versions, so this stays at 1 until a field is added here.
        /// </summary>
        uint IMESSerializable.Version { get { return 1; } }

        /// <summary>
        /// The order of Parameters, Table, PlanLayers and OutlineLayers must match Deserialize
        /// exactly.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Parameters);
            writer.Write(Table);
            writer.Write(PlanLayers);
            writer.Write(OutlineLayers);
        }

        /// <summary>
        /// Nested objects are filled in place because the properties are get-only and were created
        /// in the constructor.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Parameters);
            reader.ReadObject(Table);
            reader.ReadObject(PlanLayers);
            reader.ReadObject(OutlineLayers);
        }
    }
}
