using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.CrossSections
{
    /// <summary>
    /// Where the generated cross sections of a road are cut and how they are drawn: the interval
    /// between sections, the offsets to the left and right of the string line, whether the side
    /// slopes are included and whether cut and fill are shown together.
    /// </summary>
    public class CrossSectionParams : ObservableObject, IMESSerializable
    {
        public enum CrossSectionType
        {
            SeparateCutFill,
            CombineCutFill
        }

        public CrossSectionParams()
        {
            Interval = 25;
            LeftOffset = 30;
            RightOffset = 30;
            IncludeSlope = true;
            SectionType = CrossSectionType.SeparateCutFill;
        }

        /// <summary>
        /// Distance between generated sections along the road, m.
        /// </summary>
        public double Interval
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double LeftOffset
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double RightOffset
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public bool IncludeSlope
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public CrossSectionType SectionType
        {
            get { return Get<CrossSectionType>(); }
            set { Set(value); }
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Interval);
            writer.Write(LeftOffset);
            writer.Write(RightOffset);
            writer.Write(IncludeSlope);
            writer.WriteEnum(SectionType);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Interval = reader.ReadDouble();
            LeftOffset = reader.ReadDouble();
            RightOffset = reader.ReadDouble();
            IncludeSlope = reader.ReadBoolean();
            SectionType = reader.ReadEnum<CrossSectionType>();
        }
    }
}
