/*
 * Pairs a drawing object reference, which starts as a fresh empty EntityC3DInfo, with a surface
 * name and a sync mode, and stores the three in that order.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class SurfaceMapping:IMESSerializable
    {
        public EntityC3DInfo PartFamily { get; set; }
        public string DALSARIOSurface { get; set; }

        public SurfaceMapping()
        {
            PartFamily = EntityC3DInfo.Default;
        }



        public SyncMode Mode { get; set; }

        #region Serialization
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(PartFamily);
            writer.Write(DALSARIOSurface);
            writer.Write(Mode);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // ReadObject's result replaces PartFamily outright rather than filling in the instance
            // set by the constructor.
            PartFamily = reader.ReadObject<EntityC3DInfo>();
            DALSARIOSurface = reader.ReadString();
            Mode = reader.ReadEnum<SyncMode>();
        }

        public uint Version => 1;
        #endregion
    }
}
