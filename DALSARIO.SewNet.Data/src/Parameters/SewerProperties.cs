/*
 * Builds the text labels drawn for each sewer from seven DrawingProperty objects, each pairing a
 * label prefix (or null) with a function that formats a Sewer value. Only the Visible flags are
 * persisted; prefixes and formatters are fixed in the constructor. Version 1 data holds five
 * flags, so reading it leaves StartIL and EndIL at their constructor default of hidden.
 */
using System.Collections.Generic;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.SewNet.Data.Entities;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class SewerProperties : IMESSerializable, IDrawingProperties<Sewer, PipePropertyEnum>
    {
        public SewerProperties()
        {
            // The trailing " : " lets the mark act as a lead-in for the values that follow it in
            // the label.
            Mark = new DrawingProperty<Sewer, PipePropertyEnum>(PipePropertyEnum.Mark, null,
                (d) => d.Mark + " : ");

            PipeType = new DrawingProperty<Sewer, PipePropertyEnum>(PipePropertyEnum.PipeType, null,
                (d) => d.PipeType.Type);

            // "n0" rounds to a whole number with group separators, e.g. an inner diameter of 225
            // gives "225mm".
            Diameter = new DrawingProperty<Sewer, PipePropertyEnum>(PipePropertyEnum.Diameter, null,
                (d) => d.Diameter.InnerDiameter.ToString("n0") + "mm");

            // Length is divided by 1000 before display, e.g. 12340 gives "12.3m".
            Length = new DrawingProperty<Sewer, PipePropertyEnum>(PipePropertyEnum.Length, "L",
                (d) => (d.Length / 1000d).ToString("n1") + "m");

            // Shows the slope as a ratio, e.g. InverseGradient 200 gives "1 / 200".
            Slope = new DrawingProperty<Sewer, PipePropertyEnum>(PipePropertyEnum.Slope, "S",
                (d) => "1 / " + d.InverseGradient.ToString("N0"));

            // Both invert-level labels start hidden, which is also their state after reading
            // version 1 data.
            StartIL = new DrawingProperty<Sewer, PipePropertyEnum>(PipePropertyEnum.StartIL, "SIL",
                (d) => d.StartInvertLevel.ToString("n1") + "m"){Visible = false};

            EndIL = new DrawingProperty<Sewer, PipePropertyEnum>(PipePropertyEnum.EndIL, "EIL",
                (d) => d.EndInvertLevel.ToString("n1") + "m") { Visible = false };

        }

        public string PropertyType => "SewerEdge";
        public DrawingProperty<Sewer, PipePropertyEnum> Mark { get; }
        public DrawingProperty<Sewer, PipePropertyEnum> Diameter { get; }
        public DrawingProperty<Sewer, PipePropertyEnum> PipeType { get; }
        public DrawingProperty<Sewer, PipePropertyEnum> Slope { get; }
        public DrawingProperty<Sewer, PipePropertyEnum> Length { get; }
        public DrawingProperty<Sewer, PipePropertyEnum> StartIL { get; }
        public DrawingProperty<Sewer, PipePropertyEnum> EndIL { get; }
        /// <summary>
        /// Order here differs from the serialized order, so All must not be used to write or read
        /// the flags.
        /// </summary>
        public IEnumerable<DrawingProperty<Sewer, PipePropertyEnum>> All
        {
            get
            {
                yield return Mark;
                yield return Diameter;
                yield return PipeType;
                yield return Slope;
                yield return Length;
                yield return StartIL;
                yield return EndIL;
            }
        }

        #region IMESSerializable

        uint IMESSerializable.Version => 2;

        /// <summary>
        /// Flags are written in the order Mark, PipeType, Diameter, Length, Slope, StartIL, EndIL;
        /// Deserialize must read them in exactly this order.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Mark.Visible);
            writer.Write(PipeType.Visible);
            writer.Write(Diameter.Visible);
            writer.Write(Length.Visible);
            writer.Write(Slope.Visible);
            writer.Write(StartIL.Visible);
            writer.Write(EndIL.Visible);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Mark.Visible = reader.ReadBoolean();
            PipeType.Visible = reader.ReadBoolean();
            Diameter.Visible = reader.ReadBoolean();
            Length.Visible = reader.ReadBoolean();
            Slope.Visible = reader.ReadBoolean();

            // Version 1 streams end after the first five flags, so reading further would consume
            // bytes belonging to the next object.
            if (version == 1) return;

            StartIL.Visible = reader.ReadBoolean();
            EndIL.Visible = reader.ReadBoolean();
        }

        /// <summary>
        /// Exposes the same sequence through the non-generic interface, relying on each
        /// DrawingProperty being an IDrawingProperty.
        /// </summary>
        IEnumerable<IDrawingProperty> IDrawingProperties.All => All;

        #endregion
    }
}
