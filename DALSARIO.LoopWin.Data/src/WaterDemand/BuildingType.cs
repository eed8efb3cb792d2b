/*
 * Describes one kind of building and its water demand per unit, with the unit defaulting to
 * LiterPerDay in the constructor. It serializes as version 1 in a fixed field order that
 * Deserialize reads back the same way; the stored version is not consulted.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.LoopWin;
using System;

namespace DALSARIO.LoopWin.Data.WaterDemand
{
    public class BuildingType : ObservableObject, IMESSerializable
    {
        public BuildingType()
        {
            Unit = WaterDemandUnit.LiterPerDay;
        }

        public String Type
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public String Description
        {
            get { return Get<String>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Demand for one unit of this building type, expressed in Unit; Project.IsMatching
        /// converts it to LiterPerDay and multiplies it by the input's NrOfUnits.
        /// </summary>
        public double WaterDemand
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        public WaterDemandUnit Unit
        {
            get { return Get<WaterDemandUnit>(); }
            set { Set(value); }
        }

        uint IMESSerializable.Version
        {
            get { return 1; }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Type);
            writer.Write(Description);
            writer.Write(WaterDemand);
            writer.Write(Unit);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Type = reader.ReadString();
            Description = reader.ReadString();
            WaterDemand = reader.ReadDouble();
            Unit = reader.ReadEnum<WaterDemandUnit>();
        }
    }
}
