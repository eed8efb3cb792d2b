/*
 * Pairs a Civil 3D part family reference with a DALSARIO pipe type name, and writes and reads both
 * in that order.
 */
using DALSARIO.Library.Serialization;
using System;
using System.ComponentModel;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class PipeMapping : IMESSerializable
    {
        public EntityC3DInfo C3DPartFamily { get;set; }

        public PipeMapping() {
            C3DPartFamily = EntityC3DInfo.Default;
        }

        public string PipeType_DALSARIO { get; set; }
        /// <summary>
        /// Virtual members hidden from property grids. By default both return the pipe type name,
        /// and derived mappings can override them.
        /// </summary>
        [Browsable(false)]
        public virtual object DALSARIOPartFamily => PipeType_DALSARIO;
        [Browsable(false)]
        public virtual string DALSARIOPartFamilyToString => PipeType_DALSARIO;

        public uint Version => 1;

        /// <summary>
        /// Version is not checked, since only layout 1 exists. The read order must match Serialize.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            C3DPartFamily = reader.ReadObject<EntityC3DInfo>();
            PipeType_DALSARIO = reader.ReadString();

        }
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(C3DPartFamily);
            writer.Write(PipeType_DALSARIO);
        }

    }
}
