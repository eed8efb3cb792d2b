/*
 * Stores three sewage fluid properties as observable values, so each assignment through Set can
 * notify bound views, and persists them as three doubles in a fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class SewageProperties : ObservableObject, IMESSerializable
    {

        public double Viscosity
        {
            get => Get<double>();
            set => Set(value);
        }

        public double SewageDensity
        {
            get => Get<double>();
            set => Set(value);
        }

        public double BulkModulus
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Defaults use the units in the trailing comments; note that bulk modulus is in MPa while
        /// density is in kg/m³.
        /// </summary>
        public SewageProperties()
        {
            Viscosity = 0.00000113; // m²/s
            SewageDensity = 1000; // kg/m³
            BulkModulus = 2200; //Mpa
        }


        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Viscosity);
            writer.Write(SewageDensity);
            writer.Write(BulkModulus);
        }

        /// <summary>
        /// Values are read in the order Serialize wrote them; the version is not checked, so the
        /// layout must stay three doubles or gain a version branch.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Viscosity = reader.ReadDouble();
            SewageDensity = reader.ReadDouble();
            BulkModulus = reader.ReadDouble();
        }


        #endregion



    }
}
