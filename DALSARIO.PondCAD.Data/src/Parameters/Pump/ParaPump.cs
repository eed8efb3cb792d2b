/*
 * Groups the pump catalogue and the routing settings into one parameter object that raises change
 * notifications. The constructor creates both children, and each child loads its own defaults.
 * LoadDefault passes the reset on to both children. Serialization writes Routing first and
 * PumpTypes second. Deserialize replaces both child objects with freshly read ones instead of
 * filling the existing instances.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Parameters.Routing;
using System;

namespace DALSARIO.PondCAD.Data.Parameters.Pump
{
    public class ParaPump: ObservableObject, IMESSerializable
    {
        public PumpTypes PumpTypes
        {
            get { return Get<PumpTypes>(); }
            set { Set(value); }
        }
        public ParaRouting Routing
        {
            get { return Get<ParaRouting>(); }
            set { Set(value); }
        }

        #region  Serialization

        public uint Version => 1;

        #endregion
        #region Constructors

        public ParaPump()
        {
            PumpTypes = new PumpTypes();
            Routing = new ParaRouting();
        }

        public void LoadDefault()
        {
            PumpTypes.LoadDefault();
            Routing.LoadDefault();
        }

        #endregion

        #region  Serialization

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Routing);
            writer.Write(PumpTypes);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // The read order must mirror Serialize. Because new objects are assigned here, any
            // code holding the previous Routing or PumpTypes instance keeps the old data.
            Routing = reader.ReadObject<ParaRouting>();
            PumpTypes = reader.ReadObject<PumpTypes>();
        }

        #endregion
    }
}
