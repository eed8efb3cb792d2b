using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Plotter;

namespace DALSARIO.Road.Data.Parameters.Output
{
    /// <summary>
    /// The settings of the viewport drawn alongside the detailing output.
    /// </summary>
    public class DetailingViewportParams : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// The top and bottom heights both default to 40 and the width to 200.
        /// </summary>
        public DetailingViewportParams()
        {
            XScale = new PlotterContentSettings();
            YScale = new PlotterContentSettings();
            TopHeight = BottomHeight = 40;
            // ViewportWidth is never written or read, so after a load it always keeps this default
            // of 200.
            ViewportWidth = 200;
            RaisePropertyChanged(nameof(XScale));
            RaisePropertyChanged(nameof(YScale));
        }

        /// <summary>
        /// The content settings of the horizontal scale.
        /// </summary>
        public PlotterContentSettings XScale { get; }

        /// <summary>
        /// The content settings of the vertical scale.
        /// </summary>
        public PlotterContentSettings YScale { get; }

        /// <summary>
        /// The width of the viewport.
        /// </summary>
        public double ViewportWidth
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The height of the viewport area above the detail.
        /// </summary>
        public double TopHeight
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The height of the viewport area below the detail.
        /// </summary>
        public double BottomHeight
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public uint Version { get { return 1; } }

        /// <summary>
        /// The write order here must match the read order in Deserialize, because fields are read
        /// back by position.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(TopHeight);
            writer.Write(BottomHeight);
            writer.Write(XScale);
            writer.Write(YScale);
        }

        /// <summary>
        /// No version checks are made yet, so a new field must bump Version and be read only when
        /// version is above 1.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            TopHeight = reader.ReadDouble();
            BottomHeight = reader.ReadDouble();
            reader.ReadObject(XScale);
            reader.ReadObject(YScale);
        }
    }
}
