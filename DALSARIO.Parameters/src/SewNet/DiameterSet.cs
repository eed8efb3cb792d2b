/*
 * Holds pipe diameters, wall thickness, minimum manhole diameter and two design pressures, saved
 * in a versioned binary layout. Serialize always writes version 2, and Deserialize reads either
 * version 1, holding the three diameter values, or version 2, which extends version 1 with the
 * pressures and the thickness.
 */
using System;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.SewNet
{
    public class DiameterSet : IMESSerialize
    {
        public double InnerPipeDiameter { get; set; }
        [Obsolete]
        public double OuterPipeDiameter { get; set; }
        public double Thickness { get; set; }
        public double MinManholeDiameter { get; set; }

        public double NormalDesignPressure { get; set; }
        public double BurstDesignPressure { get; set; }

        #region ISerialise (BinaryWriter) Write

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(2); // always writing current version

            writer.Write(InnerPipeDiameter);
            // OuterPipeDiameter is still written despite the Obsolete mark, because both read
            // layouts expect it in second place.
            writer.Write(OuterPipeDiameter);
            writer.Write(MinManholeDiameter);

            writer.Write(NormalDesignPressure);
            writer.Write(BurstDesignPressure);
            writer.Write(Thickness);
        }

        #endregion

        #region IMESSerialise (BinaryReader) Read & Write

        public void Deserialize(BinaryReader reader)
        {
            var versionRead = reader.ReadInt32();
            switch (versionRead)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(versionRead);
            }
        }
        private void Deserialize1(BinaryReader reader)
        {
            InnerPipeDiameter = reader.ReadDouble();
            OuterPipeDiameter = reader.ReadDouble();
            MinManholeDiameter = reader.ReadDouble();
        }
        /// <summary>
        /// Version 1 data stops after the diameters, leaving NormalDesignPressure,
        /// BurstDesignPressure and Thickness at their current values, which are 0 on a new instance
        /// since nothing here sets them.
        /// </summary>
        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);

            NormalDesignPressure = reader.ReadDouble();
            BurstDesignPressure = reader.ReadDouble();
            Thickness = reader.ReadDouble();
        } 

        #endregion
    }
}
