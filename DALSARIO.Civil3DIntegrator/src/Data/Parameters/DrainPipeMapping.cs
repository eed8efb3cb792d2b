/*
 * Extends the shared pipe mapping with a drain shape, and identifies its part family by pairing
 * that shape with PipeType_DALSARIO.
 */
using System.Xml.Serialization;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class DrainPipeMapping : PipeMapping, IMESSerializable
    {
        public DrainTypes.ID DrainShape { get; set; }

        [XmlIgnore]
        uint IMESSerializable.Version => 1;

        public override object DALSARIOPartFamily => (DrainShape, PipeType_DALSARIO);

        public override string DALSARIOPartFamilyToString => $"{DrainShape}-{PipeType_DALSARIO}";

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            DrainShape = reader.ReadEnum<DrainTypes.ID>();
        }

        /// <summary>
        /// Only DrainShape is written and read through this interface; members inherited from
        /// PipeMapping are not part of this record.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(DrainShape);
        }
    }
}
