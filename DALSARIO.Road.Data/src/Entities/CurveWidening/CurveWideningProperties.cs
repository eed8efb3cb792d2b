/*
 * Holds a single observable vehicle-type setting for curve widening. It serializes that setting as
 * one enum value at version 1, through explicitly implemented IMESSerializable members that are
 * reachable only through the interface.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.CurveWidening;
using System;


namespace DALSARIO.Road.Data.Entities.CurveWidening
{
    public class CurveWideningProperties : ObservableObject, IMESSerializable
    {
        public VehicleType VehicleType
        {
            get => Get<VehicleType>();
            set => Set(value);
        }

        #region Serialization

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(VehicleType);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            VehicleType = reader.ReadEnum<VehicleType>();
        }

        #endregion Serialization
    }
}
