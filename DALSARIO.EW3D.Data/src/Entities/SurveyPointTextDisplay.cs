/*
 * Holds text layout settings (height, rotation, horizontal and vertical justification) and value
 * display choices, with change notification through the base class's Get/Set. The defaults are a
 * text height of 1000, Z values shown, unit shown and text hidden. All settings are written to and
 * read from a stream in one fixed order.
 */
using System;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;

namespace DALSARIO.EW3D.Data.Entities
{
    public class SurveyPointTextDisplay : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Rotation and both justifications keep their types' default values.
        /// </summary>
        public SurveyPointTextDisplay()
        {
            TextHeight = 1000;
            ShowValOption = ShowValueOption.ShowZ;
            ShowUnit = true;
            ShowText = false;
        }
        public double TextHeight
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        public double Rotation { get { return Get<double>(); } set { Set(value); } }
        public TextEnum.ConstHorJust HorzJustify { get { return Get<TextEnum.ConstHorJust>(); } set { Set(value); } }
        public TextEnum.ConstVerJust VerticalJustify { get { return Get<TextEnum.ConstVerJust>(); } set { Set(value); } }

        public ShowValueOption ShowValOption { get { return Get<ShowValueOption>(); } set { Set(value); } }
        public bool ShowText { get { return Get<bool>(); } set { Set(value); } }
        public bool ShowUnit { get { return Get<bool>(); } set { Set(value); } }



        /// <summary>
        /// Only one layout exists, so the version stays 1.
        /// </summary>
        public uint Version { get { return 1; } }
        /// <summary>
        /// The version argument is ignored. Fields are read in exactly the order Serialize writes
        /// them, so the two methods must change together.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            ShowUnit = reader.ReadBoolean();
            ShowText = reader.ReadBoolean();
            ShowValOption = reader.ReadEnum<ShowValueOption>();
            HorzJustify = reader.ReadEnum<TextEnum.ConstHorJust>();
            VerticalJustify = reader.ReadEnum<TextEnum.ConstVerJust>();
            Rotation = reader.ReadDouble();
            TextHeight = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(ShowUnit);
            writer.Write(ShowText);
            writer.Write(ShowValOption);
            writer.Write(HorzJustify);
            writer.Write(VerticalJustify);
            writer.Write(Rotation);
            writer.Write(TextHeight);
        }

        /// <summary>
        /// The Description attributes give a display label for each option.
        /// </summary>
        public enum ShowValueOption
        {
            [Description("None")] None,
            [Description("Show XY")]ShowXY,
            [Description("Show Z")]ShowZ,
            [Description("Show All")]ShowAll
        }
    }
}
