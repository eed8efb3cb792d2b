/*
 * Builds the layers used for long section drawings, each with a name, colour and text or line
 * settings, plus one LayoutSettings object, and saves and loads them through IMESSerializable.
 * Layers yields the twelve Layer objects, both for callers that walk them all and for the step
 * that runs after every load. Deserialize reads into the existing objects and stops early for
 * older versions. It then hands this instance's layers, together with a freshly constructed set,
 * to SerializationHelper.EnsureProperties, so the constructor's values also serve as the reference
 * for incomplete files.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Parameters;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.SewNet.Data.Parameters.Detailing
{
    /// <summary>
    /// Layers for long section drawings; text heights and colours here are the defaults new
    /// projects start with.
    /// </summary>
    public class LongSectionLayers : IMESSerializable, ILayers
    {
        public LongSectionLayers()
        {
            // Title text is the largest at 2000, then Table at 1000, Sewer and Manhole at 700, and
            // the other text layers at 600. Only Label and Title are centred vertically, while
            // Table sits on the bottom.
            Label = new Layer("Label", Colors.Green, true) { TextProperties = new TextProperties { Height = 600, VerticalJustification = TextEnum.ConstVerJust.VdTextVerCen } };
            Title = new Layer("Title", Colors.Purple, true) { TextProperties = new TextProperties { Height = 2000, VerticalJustification = TextEnum.ConstVerJust.VdTextVerCen, HorizontalJustification = TextEnum.ConstHorJust.VdTextHorCenter, LineFlags = TextEnum.TextLineFlags.OverLine } };
            Distance = new Layer("Distance", Colors.Blue, true) { TextProperties = new TextProperties { Height = 600 } };
            GroundLevel = new Layer("GroundLevel", Colors.Gray, true) { TextProperties = new TextProperties { Height = 600 }, LineProperties = new LineProperties { PenStyle = LineEnum.PenStyleConstant.ByLayer } };
            Sewer = new Layer("Sewer (Normal)", Colors.Blue, true) { TextProperties = new TextProperties { Height = 700, }, LineProperties = new LineProperties { } };
            // ForceMain and LeadLine get only line properties, GroundLevel, Sewer, Table and
            // Manhole get both, and all others get text properties alone.
            ForceMain = new Layer("Sewer (Force Main)", Colors.Red, true) { LineProperties = new LineProperties() };
            Table = new Layer("Table", Colors.Green, true) { TextProperties = new TextProperties { Height = 1000, VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom }, LineProperties = new LineProperties { } };
            Manhole = new Layer("Manhole", Colors.Green, true) { LineProperties = new LineProperties { }, TextProperties = new TextProperties { Height = 700 } };
            ManholeDepth = new Layer("ManholeDepth", Colors.Green, true) { TextProperties = new TextProperties { Height = 600 } };
            InvertLevel = new Layer("InvertLevel", Colors.Yellow, true) { TextProperties = new TextProperties { Height = 600 } };
            LeadLine = new Layer("LeadLine", Colors.Gray, true) { LineProperties = new LineProperties { } };
            // Because LayoutSettings is left out of Layers, the step after loading never touches
            // it; on a version 1 file it simply keeps whatever it held before the read.
            LayoutSettings = new LayoutSettings();
            Gradient = new Layer("Gradient", Colors.Silver, true) { TextProperties = new TextProperties { Height = 600 } };
        }

        /// <summary>
        /// Gradient is listed last to match its late addition; LayoutSettings is excluded because
        /// it is not a Layer.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            // The iterator runs afresh on each enumeration, but since every property is get-only
            // it always yields the same twelve objects in the same order.
            get
            {
                yield return Title;
                yield return Label;
                yield return GroundLevel;
                yield return Sewer;
                yield return ForceMain;
                yield return Distance;
                yield return Manhole;
                yield return ManholeDepth;
                yield return InvertLevel;
                yield return Table;
                yield return LeadLine;
                yield return Gradient;
            }
        }

        #region Properties

        /// <summary>
        /// All are get-only and set once in the constructor, which is why Deserialize must read
        /// into them in place.
        /// </summary>
        public Layer Label { get; }
        public Layer Title { get; }
        public Layer Distance { get; }
        public Layer GroundLevel { get; }
        public Layer Sewer { get; }
        public Layer ForceMain { get; }
        public Layer Table { get; }
        public Layer Manhole { get; }
        public Layer ManholeDepth { get; }
        public Layer InvertLevel { get; }
        public Layer LeadLine { get; }
        public LayoutSettings LayoutSettings { get; }

        public Layer Gradient { get; }

        #endregion

        #region IMESSerializable Members

        /// <summary>
        /// Version 2 added LayoutSettings and version 3 added Gradient, both appended after
        /// LeadLine.
        /// </summary>
        uint IMESSerializable.Version { get { return 3; } }

        /// <summary>
        /// Write order differs from the Layers order; only this order and Deserialize must agree.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Thirteen objects are written; LayoutSettings and Gradient come last, so the version
            // 1 and version 2 layouts are prefixes of this one.
            writer.Write(Label);
            writer.Write(Title);
            writer.Write(Distance);
            writer.Write(GroundLevel);
            writer.Write(Sewer);
            writer.Write(ForceMain);
            writer.Write(Table);
            writer.Write(Manhole);
            writer.Write(ManholeDepth);
            writer.Write(InvertLevel);
            writer.Write(LeadLine);
            writer.Write(LayoutSettings);
            writer.Write(Gradient);
        }

        /// <summary>
        /// Read order must mirror Serialize; version 1 stops after LeadLine, version 2 after
        /// LayoutSettings.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Each ReadObject fills an object the constructor already created, so a read that
            // throws leaves the earlier objects loaded, and the exception still propagates once
            // the finally block has run.
            try
            {
                reader.ReadObject(Label);
                reader.ReadObject(Title);
                reader.ReadObject(Distance);
                reader.ReadObject(GroundLevel);
                reader.ReadObject(Sewer);
                reader.ReadObject(ForceMain);
                reader.ReadObject(Table);
               
                reader.ReadObject(Manhole);
                reader.ReadObject(ManholeDepth);
                reader.ReadObject(InvertLevel);
                reader.ReadObject(LeadLine);
                if (version == 1) { return; }
                reader.ReadObject(LayoutSettings);
                // A version of 0 is not caught by the check above, so it also reads LayoutSettings
                // before returning here; only version 3 and above reach Gradient.
                if (version <= 2) return;
                reader.ReadObject(Gradient);
            }
            finally
            {
                // A fresh instance supplies default layers; in finally it runs even after a failed
                // read, so older files get layers they lacked, such as Gradient.
                LongSectionLayers newLayer = new LongSectionLayers();
                // Both sequences come from Layers, so they pair by position: Title with Title
                // through Gradient with Gradient.
                SerializationHelper.EnsureProperties(Layers, newLayer.Layers);     
            }
        }
        #endregion
    }
}
