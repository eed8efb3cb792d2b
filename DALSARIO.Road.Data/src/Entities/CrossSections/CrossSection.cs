using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.CrossSections
{
    /// <summary>
    /// A user-defined cross section of a road: its chainage, its lengths to the left and right of
    /// the string line and an optional mark.
    /// </summary>
    public class CrossSection : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// For the deserializer.
        /// </summary>
        public CrossSection()
        {
        }

        /// <summary>
        /// Values are stored as given. Chainage and lengths are not checked for sign or range.
        /// </summary>
        public CrossSection(double chainage, double leftLength, double rightLength)
        {
            Chainage = chainage;
            LeftLength = leftLength;
            RightLength = rightLength;
        }

        public string Mark
        {
            get { return Get<string>(); }
            set { Set(property: nameof(Mark), value: value); }
        }

        public double Chainage
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double LeftLength
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double RightLength
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Deserialize ignores the version. A change to the field order must raise this number and
        /// branch on it there.
        /// </summary>
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(Chainage);
            writer.Write(LeftLength);
            writer.Write(RightLength);
        }

        /// <summary>
        /// The order must match Serialize exactly: Mark, Chainage, LeftLength, RightLength.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            Chainage = reader.ReadDouble();
            LeftLength = reader.ReadDouble();
            RightLength = reader.ReadDouble();
        }
    }
}
