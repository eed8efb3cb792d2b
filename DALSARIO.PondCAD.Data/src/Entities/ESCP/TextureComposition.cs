/*
 * Holds soil texture values (fine sand, silt, coarse sand, clay) and organic matter, and derives M
 * from silt, fine sand and clay. SoilData uses OM and M for its default K.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    public class TextureComposition : ObservableObject, IMESSerializable
    {
        public TextureComposition()
        {
            // Silt, coarse sand, fine sand and clay start out summing to 100, with OM at 10; these
            // values give M = 1800.
            Silt = 30;
            CoarseSand = 30;
            FineSand = 0;
            Clay = 40;
            OM = 10;
        }

        /// <summary>
        /// FS
        /// </summary>
        public double FineSand
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// A combination of percent silt and percent very fine sand (0.05 - 0.1 mm)
        /// </summary>
        [Delegator("Silt")]
        [Delegator("FineSand")]
        [Delegator("Clay")]
        public double M
        {
            // (Silt + FineSand) × (100 − Clay). Example: silt 30, fine sand 0 and clay 40 give 30
            // × 60 = 1800; clay 100 gives 0.
            get { return (Silt + FineSand) * (100 - Clay); }
        }

        /// <summary>
        /// ST
        /// </summary>
        public double Silt
        {
            get { return Get<double>(); }
            set { Set(value); }
        }


        /// <summary>
        /// CS
        /// </summary>
        public double CoarseSand
        {
            // Stored and serialized, but not used by M.
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// CC
        /// </summary>
        public double Clay
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// OM
        /// </summary>
        public double OM
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        #region Implementation of IMESSerializable
        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            // Written as fine sand, clay, OM, silt, coarse sand, which differs from the property
            // order; Deserialize must read the same sequence.
            writer.Write(FineSand);
            writer.Write(Clay);
            writer.Write(OM);
            writer.Write(Silt);
            writer.Write(CoarseSand);
        }
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            FineSand = reader.ReadDouble();
            Clay = reader.ReadDouble();
            OM = reader.ReadDouble();
            Silt = reader.ReadDouble();
            CoarseSand = reader.ReadDouble();
        }
        #endregion
    }
}
