/*
 * Creates the drawing layers for a long section, eleven in all, each with a name, a colour, a flag
 * and optional text and line settings, together with one LayoutSettings object. Layers exposes
 * them in a listing order for callers that walk every layer, while Serialize and Deserialize use a
 * separate fixed stream order. Deserialize reads into the instances made by the constructor, so
 * any object absent from an older file keeps its default. LayoutSettings is first stored in
 * version 2 and Gradient in version 3.
 */
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    using Library.Serialization;
    using MiTS.Common.Data.Layers;
    using MiTS.Common.Data.Parameters;
    using DALSARIO.LoopWin.Data.Parameters.Detailing;
    using PenStyle = DALSARIO.Parameters.LineEnum.PenStyleConstant;
    using VerJust = DALSARIO.Parameters.TextEnum.ConstVerJust;

    /// <summary>
    /// Long-section drawing layers, with default colours and text heights. Label, distance and
    /// ground text use 600, the table uses 1000, and the title uses 2000, underlined and centred.
    /// </summary>
    public class LongSectionLayers : IMESSerializable, ILayers
    {
        #region Constructor

        /// <summary>
        /// All twelve objects are created here because the properties are get-only and Deserialize
        /// fills them in place rather than assigning new ones.
        /// </summary>
        public LongSectionLayers()
        {
            this.Label        = new Layer("Label", System.Windows.Media.Colors.Green, true)       { TextProperties = new TextProperties() { Height = 600,  VerticalJustification = VerJust.VdTextVerBottom } };
            this.Title        = new Layer("Title", System.Windows.Media.Colors.Purple, true)      { TextProperties = new TextProperties() { Height = 2000, VerticalJustification = VerJust.VdTextVerBottom, HorizontalJustification = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorCenter, LineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.UnderLine } };
            this.Distance     = new Layer("Distance", System.Windows.Media.Colors.Green, true)    { TextProperties = new TextProperties() { Height = 600 } };
            // GroundLevel is the only layer given a phantom pen style; the other layers with lines
            // get a default LineProperties.
            this.GroundLevel  = new Layer("GroundLevel", System.Windows.Media.Colors.Green, true) { TextProperties = new TextProperties() { Height = 600 }, LineProperties = new LineProperties { PenStyle = PenStyle.PHANTOM } };
            this.PipeLine     = new Layer("PipeLine", System.Windows.Media.Colors.Blue, true)     { TextProperties = new TextProperties() { Height = 600 }, LineProperties = new LineProperties() };
            this.Table        = new Layer("Table", System.Windows.Media.Colors.Green, true)       { TextProperties = new TextProperties() { Height = 1000, VerticalJustification = VerJust.VdTextVerCen }, LineProperties = new LineProperties() };
            this.Node         = new Layer("Node", System.Windows.Media.Colors.Gray, true)         { TextProperties = new TextProperties() { Height = 600 } };
            // Accessories and Others use 700-unit text, between the 600 labels and the 1000 table.
            this.Accessories  = new Layer("Accessories", System.Windows.Media.Colors.Red, true)   { TextProperties = new TextProperties() { Height = 700 }, LineProperties = new LineProperties() };
            // The layer name is "Miscellaneous" while the property is Others; Serialize and Layers
            // both reach it through the property.
            this.Others       = new Layer("Miscellaneous", System.Windows.Media.Colors.Silver, true)     { TextProperties = new TextProperties() { Height = 700 }, LineProperties = new LineProperties() };
            // LeadLine has line settings only and no TextProperties.
            this.LeadLine     = new Layer("LeadLine", System.Windows.Media.Colors.Gray, true)     { LineProperties = new LineProperties() };
            this.Gradient     = new Layer("Gradient", System.Windows.Media.Colors.Silver, true)     { TextProperties = new TextProperties() { Height = 600 } };
            this.LayoutSettings = new LayoutSettings();
        }
        #endregion

        /// <summary>
        /// This is the listing order. It is independent of the serialization order below.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            // An iterator, so the sequence is rebuilt on each enumeration. Title is listed first
            // and Gradient last, and LayoutSettings is left out because it is not a Layer.
            get
            {
                yield return this.Title;
                yield return this.Label;
                yield return this.GroundLevel;
                yield return this.PipeLine;
                yield return this.Distance;
                yield return this.Node;
                yield return this.Accessories;
                yield return this.Table;
                yield return this.LeadLine;
                yield return this.Others;
                yield return this.Gradient;
            }
        }

        /// <summary>
        /// Created in the constructor and read only from version 2 files onward.
        /// </summary>
        public LayoutSettings LayoutSettings {get;}

        #region Properties

        public Layer Label        {get;}

        public Layer Title        { get; }

        public Layer Distance     { get; }

        public Layer GroundLevel  { get; }

        public Layer PipeLine     { get; }

        public Layer Table        { get; }

        public Layer Node         { get; }

        public Layer Accessories  { get; }
        public Layer LeadLine     { get; }
        public Layer Others       { get; }
        public Layer Gradient { get; }

        #endregion

        #region IMESSerializable
        uint IMESSerializable.Version => 3;

        /// <summary>
        /// This stream order is fixed. LayoutSettings comes before Gradient because Gradient was
        /// added in version 3. Moving either would misread saved files.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Label);
            writer.Write(this.Title);
            writer.Write(this.Distance);
            writer.Write(this.GroundLevel);
            writer.Write(this.PipeLine);
            writer.Write(this.Table);
            writer.Write(this.Node);
            writer.Write(this.Accessories);
            writer.Write(this.LeadLine);
            writer.Write(this.Others);
            writer.Write(this.LayoutSettings);
            writer.Write(this.Gradient);
        }

        /// <summary>
        /// Reads follow the Serialize order exactly, not the Layers order. Example: a version 3
        /// file makes twelve reads (ten layers, LayoutSettings, Gradient), a version 2 file eleven,
        /// and a version 1 file ten.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(this.Label);
            reader.ReadObject(this.Title);
            reader.ReadObject(this.Distance);
            reader.ReadObject(this.GroundLevel);
            reader.ReadObject(this.PipeLine);
            reader.ReadObject(this.Table);
            reader.ReadObject(this.Node);
            reader.ReadObject(this.Accessories);
            reader.ReadObject(this.LeadLine);
            reader.ReadObject(this.Others);
            // Version 1 files end after Others, so LayoutSettings and Gradient keep their
            // defaults.
            if (version == 1) return;
            reader.ReadObject(this.LayoutSettings);
            // Version 2 has LayoutSettings but no Gradient.
            if (version <= 2)
                return;
            reader.ReadObject(this.Gradient);
        }
        #endregion
    }
}
