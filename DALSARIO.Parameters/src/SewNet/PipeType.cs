/*
 * Describes one pipe material: its name, new-pipe and old-pipe coefficients for the Manning,
 * Hazen-Williams and Colebrook-White formulas, Poisson ratio and modulus of elasticity, a display
 * colour, and the list of diameter sets it comes in. The constructor fills neutral defaults, which
 * PipeTypes then overrides for each material. Serialize always writes the version 4 layout.
 * Deserialize accepts versions 1 to 4, fills fields that older layouts lack from other fields or
 * leaves them as they were, and throws on any other version.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DALSARIO.Parameters.SewNet
{
    public class PipeType : Utilities.Interface.IMESSerialize, Utilities.Interface.IMESCopy, Utilities.Interface.IMESCopy<Utilities.Interface.IMESSerialize>
    {
        public PipeType()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Every property gets a value here. Type starts as an empty string and Diameters as an
        /// empty list, so a fresh instance can be written by Serialize, whose string write does not
        /// accept null.
        /// </summary>
        public void LoadDefaults()
        {
            Type = string.Empty;
            Manning_OldPipe = Manning_NewPipe = 0.0;
            HazenWilliams_OldPipe = HazenWilliams_NewPipe = 0.0;
            ColeBrookWhite_OldPipe = ColeBrookWhite_NewPipe = 0.0;
            // Instances read from version 1 to 3 data keep these two values, because those layouts
            // do not store them.
            ModulusOfElasticity = 170000.0;
            PoissonRatio = 0.28;
            ColourByLayer = true;
            Colour = System.Drawing.Color.White;
            // Starts empty. PipeTypes assigns a full table after construction, and DeserializeVer4
            // replaces the list with the one read from the stream.
            Diameters = new List<DiameterSet>();
        }

        public string Type { get; set; }

        public double Manning_NewPipe { get; set; }

        public double Manning_OldPipe { get; set; }

        public double HazenWilliams_NewPipe { get; set; }

        public double HazenWilliams_OldPipe { get; set; }

        public double ColeBrookWhite_NewPipe { get; set; }

        public double ColeBrookWhite_OldPipe { get; set; }

        public double PoissonRatio { get; set; }

        public double ModulusOfElasticity { get; set; }

        public bool ColourByLayer { get; set; }

        public Color Colour { get; set; }

        public List<DiameterSet> Diameters { get; set; }

        #region Serialize / Deserilalize

        /// <summary>
        /// Layout after the int version: Type, the six coefficients as new/old pairs, one extra
        /// double written as 0.0, ColourByLayer, Colour as converter text, PoissonRatio,
        /// ModulusOfElasticity, then Diameters through SerializeHelper. DeserializeVer4 reads the
        /// fields in this order, so any change here needs a new version number and a matching
        /// reader.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            //// Version
            var Version = 4;
            writer.Write(Version);

            writer.Write(Type);
            writer.Write(Manning_NewPipe);
            writer.Write(Manning_OldPipe);
            writer.Write(HazenWilliams_NewPipe);
            writer.Write(HazenWilliams_OldPipe);
            writer.Write(ColeBrookWhite_NewPipe);
            writer.Write(ColeBrookWhite_OldPipe);
            // Keeps this slot so that later fields sit where DeserializeVer2 to DeserializeVer4
            // expect them; those readers read the double and drop it.
            writer.Write(0.0d); //// >>> SewNet ... Defunct >>> EasyFlow.FlowEquation <<<
            writer.Write(ColourByLayer);
            var color = new ColorConverter();
            // Colour is stored as text, and each reader turns it back into a Color with
            // ColorConverter.ConvertFromString.
            writer.Write(color.ConvertToString(Colour));
            writer.Write(PoissonRatio);
            writer.Write(ModulusOfElasticity);
            Utilities.SerializeHelper.SerializeWithTypes(Diameters, writer);
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            //// Error if the versions are different
            switch (reader.ReadInt32())
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                case 4:
                    DeserializeVer4(reader);
                    break;
                // An unknown version throws instead of guessing a layout, which also stops the
                // enclosing PipeTypes read.
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.SewNet.PipeType.Deserialize");
            }
        }

        /// <summary>
        /// Version 1 stores one value per formula, so the same value goes into both the new and the
        /// old coefficient. No extra double comes before the colour flag in this layout.
        /// </summary>
        private void DeserializeVer1(System.IO.BinaryReader reader)
        {
            Type = reader.ReadString();
            Manning_NewPipe = reader.ReadDouble();
            Manning_OldPipe = Manning_NewPipe;
            HazenWilliams_NewPipe = reader.ReadDouble();
            HazenWilliams_OldPipe = HazenWilliams_NewPipe;
            ColeBrookWhite_NewPipe = reader.ReadDouble();
            ColeBrookWhite_OldPipe = ColeBrookWhite_NewPipe;
            ColourByLayer = reader.ReadBoolean();
            var color = new ColorConverter();
            Colour = ((Color)color.ConvertFromString(reader.ReadString()));
        }

        private void DeserializeVer2(System.IO.BinaryReader reader)
        {
            Type = reader.ReadString();
            Manning_NewPipe = reader.ReadDouble();
            Manning_OldPipe = Manning_NewPipe;
            HazenWilliams_NewPipe = reader.ReadDouble();
            HazenWilliams_OldPipe = HazenWilliams_NewPipe;
            ColeBrookWhite_NewPipe = reader.ReadDouble();
            ColeBrookWhite_OldPipe = ColeBrookWhite_NewPipe;
            // Version 2 adds the double that Serialize still writes as 0.0; it is read only to
            // move past it.
            var temp = reader.ReadDouble(); //// >>> SewNet ... Defunct >>> EasyFlow.FlowEquation <<<
            ColourByLayer = reader.ReadBoolean();
            var color = new ColorConverter();
            Colour = ((Color)color.ConvertFromString(reader.ReadString()));
        }

        /// <summary>
        /// Version 3 stores new and old coefficients separately. Fields after the colour keep their
        /// current values.
        /// </summary>
        private void DeserializeVer3(System.IO.BinaryReader reader)
        {
            Type = reader.ReadString();
            Manning_NewPipe = reader.ReadDouble();
            Manning_OldPipe = reader.ReadDouble();
            HazenWilliams_NewPipe = reader.ReadDouble();
            HazenWilliams_OldPipe = reader.ReadDouble();
            ColeBrookWhite_NewPipe = reader.ReadDouble();
            ColeBrookWhite_OldPipe = reader.ReadDouble();
            var temp = reader.ReadDouble(); //// >>> SewNet ... Defunct >>> EasyFlow.FlowEquation <<<
            ColourByLayer = reader.ReadBoolean();
            var color = new ColorConverter();
            Colour = (Color)color.ConvertFromString(reader.ReadString());
        }

        private void DeserializeVer4(System.IO.BinaryReader reader)
        {
            // Version 4 is the version 3 layout followed by the elastic properties and the
            // diameter list, so the shared prefix is read by DeserializeVer3.
            DeserializeVer3(reader);
            PoissonRatio = reader.ReadDouble();
            ModulusOfElasticity = reader.ReadDouble();
            Diameters = Utilities.SerializeHelper.DeserializeListWithTypes<DiameterSet>(reader);
        }

        #endregion //end of Serialize / Deserialize
        #region ICopy Members

        public void CopyTo(Utilities.Interface.IMESSerialize target)
        {
            // Both copy directions go through Copy.CopyObject typed as IMESSerialize, with the
            // source passed first.
            DALSARIO.Utilities.Interface.Copy.CopyObject<Utilities.Interface.IMESSerialize>(this, target);
        }

        public void CopyFrom(Utilities.Interface.IMESSerialize source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<Utilities.Interface.IMESSerialize>(source, this);
        }

        #endregion
    }
}
