/*
 * Pairs a building type with a unit count as one line of a node's demand inputs;
 * Project.IsMatching multiplies the two for each input and sums the results. Serialization writes
 * the nested building type, then the count.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.LoopWin.Data.WaterDemand
{
    public class WaterDemandInput : ObservableObject, IMESSerializable
    {
        public BuildingType Type
        {
            get { return Get<BuildingType>(); }
            set { Set(value); }
        }

        public Int32 NrOfUnits
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        uint IMESSerializable.Version
        {
            get { return 1; }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Type);
            writer.Write(NrOfUnits);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Type = reader.ReadObject<BuildingType>();
            NrOfUnits = reader.ReadInt32();
        }
    }
}
