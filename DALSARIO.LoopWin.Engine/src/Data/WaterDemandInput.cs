/*
 * Describes water demand as a building type and a number of buildings, and looks up the demand per
 * building and its unit in the project's building type list on every read. When no project is set
 * or the type is not in the list, the unit falls back to liters per day and the demand to 0.
 * GetTotalWaterDemand converts the per-building value to the requested unit and multiplies it by
 * the number of buildings.
 */
using System;
using System.IO;
using System.Linq;

using DALSARIO.LoopWin.Data.Grouping;
using DALSARIO.LoopWin.Data.Pipes;
using DALSARIO.Parameters.LoopWin;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.LoopWin.Data
{
    public class WaterDemandInput : IMESSerialize
    {
        private Project proj = null;
        /// <summary>
        /// With a project, the default type is replaced by the first entry of its building list,
        /// which must then hold at least one type.
        /// </summary>
        public WaterDemandInput(Project proj)
        {
            this.proj = proj;
            BuildingType = "SSTH/DSTH";
            if (proj != null)
                BuildingType = proj.Parameter.LoopWinBuildingTypes.BuildingList.First().Type;
            NoOfBuilding = 0;
        }

        /// <summary>
        /// Replaces the project used for the lookups, for example when the object was built with
        /// null.
        /// </summary>
        public void SetProjRef(Project proj)
        {
            this.proj = proj;
        }

        public string BuildingType { get; set; }
        public double NoOfBuilding { get; set; }

        public WaterDemandUnit Unit
        {
            get
            {
                var bldType = proj?.Parameter.LoopWinBuildingTypes.BuildingList.Find(b => b.Type == BuildingType);
                if (bldType != null) return bldType.Unit;
                return WaterDemandUnit.LiterPerDay;
            }
        }

        public double WaterDemand
        {            
            get
            {
                var bldType = proj?.Parameter.LoopWinBuildingTypes.BuildingList.Find(b => b.Type == BuildingType);
                if (bldType != null) return bldType.WaterDemand;
                return 0.0;
            }
        }

        public double GetUnitWaterDemand(WaterDemandUnit unit)
        {
            return Unit.ConvertTo(unit, WaterDemand);
        }

        /// <summary>
        /// For example, 200 per building in the requested unit times 5 buildings gives 1000.
        /// </summary>
        public double GetTotalWaterDemand(WaterDemandUnit unit)
        {
            return GetUnitWaterDemand(unit) * NoOfBuilding;
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 3;

            writer.Write(version);

            writer.Write(BuildingType);
            writer.Write(NoOfBuilding);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1: Deserialize1(reader); break;
                case 2: Deserialize2(reader); break;
                case 3: Deserialize3(reader); break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Layout 1 held the count as an integer followed by a double that is read and discarded;
        /// BuildingType keeps its value.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            NoOfBuilding = reader.ReadInt32();
            double d = reader.ReadDouble();
        }

        private void Deserialize2(BinaryReader reader)
        {
            BuildingType = reader.ReadString();
            NoOfBuilding = reader.ReadInt32();
        }

        /// <summary>
        /// Layout 3 is the one Serialize writes, and it stores the count as a double, so fractional
        /// counts survive.
        /// </summary>
        private void Deserialize3(BinaryReader reader)
        {
            BuildingType = reader.ReadString();
            NoOfBuilding = reader.ReadDouble();
        }
    }
}
