/*
 * Describes one premise type with a text description and a numeric per-unit factor, starting from
 * empty strings and zero. Serialize writes a version number and then the three values, and
 * Deserialize accepts only version 1.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.IO;

namespace DALSARIO.Parameters.SewNet
{
    public class RecommendedPE : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
    {
        public RecommendedPE()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // Empty rather than null strings matter, because BinaryWriter.Write(string) throws
            // ArgumentNullException on null and Serialize would then fail.
            TypeOfPremise = string.Empty;
            Description = string.Empty;
            PerUnit = 0.0;
        }

        public string TypeOfPremise { get; set; }

        public string Description { get; set; }

        public double PerUnit { get; set; }

        #region Serialisation
        public void Serialize(BinaryWriter writer)
        {
            const int version = 1;
            writer.Write(version);
            writer.Write(this.TypeOfPremise);
            writer.Write(this.Description);
            writer.Write(this.PerUnit);
        }

        public void Deserialize(BinaryReader reader)
        {
            // The version is read and switched on in one step, so any value other than 1 throws
            // before any property is read.
            switch (reader.ReadInt32())
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.SewNet.RecommendedPE.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            this.TypeOfPremise = reader.ReadString();
            this.Description = reader.ReadString();
            this.PerUnit = reader.ReadDouble();
        }
        #endregion Serialisation

        /// <summary>
        /// Typed against IMESSerialize, so a target of any serializable type is accepted, and the
        /// shared helper receives this object as the source.
        /// </summary>
        public void CopyTo(IMESSerialize target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(IMESSerialize source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
