/*
 * Wraps one OSDCheckingMSMA2 object as design data. The constructor creates a default instance,
 * Serialize writes it, and Deserialize replaces it with the object read back.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    public class DesignDataOSDChecking : DesignData, IMESSerializable
    {
        public OSDCheckingMSMA2 OSDChecking { get { return Get<OSDCheckingMSMA2>(); } private set { Set(value); } }
        public DesignDataOSDChecking()
            : base()
        { 
            OSDChecking = new OSDCheckingMSMA2();
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(OSDChecking);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Replaces the instance made in the constructor. The version argument is not
            // consulted, so every stored version is read the same way.
            OSDChecking = reader.ReadObject<OSDCheckingMSMA2>();
        }
    }
}
