/*
 * Holds the inputs for one detention pond routing run and produces its routing table. The inputs
 * are the ARI, the inflow hydrograph, the storage, discharge and outflow tables, the initial water
 * level and the outlet dimensions. An instance is built either with the full input set, or empty
 * and then filled by Deserialize. calculate then hands InitialWaterLevel and the tables to a new
 * DetPond_RoutingTable, whose Create does the routing. Serialize and deserialize3 share a version
 * 3 binary layout in which each list is optional and prefixed by a flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class DetPond_RountingTableList : IMESSerialize, IMESCopy<DetPond_RountingTableList>
    {
        #region - Public Read Only Parameter -
        /// <summary>
        /// Duration key passed to the hydrograph indexer in Create to choose which set of inflows
        /// is routed; it is also written to and read from the binary stream.
        /// </summary>
        public double CurrStormDuration { get; private set; }

        #endregion

        #region - Local Private -
        private double InitialWaterLevel;
        /// <summary>
        /// IL, Diameter, Width, Depth and Nos are stored and serialized, but calculate does not
        /// pass them on. The routing uses only the tables and InitialWaterLevel.
        /// </summary>
        public double IL;
        public int Diameter;
        public int Width;
        public int Depth;
        public int Nos;
        public ARIValues Ari;

        //Input
        private InflowHydrograph HydroTable;
        private IList<StorageRelation> StorageRelations;
        private IList<IDischargeRelation> DischargeRelations;
        private IList<StorageOutflow> Outflows;
        /// <summary>
        /// Result of the last calculate call and null until then. Serialize does not write it, so a
        /// deserialized instance has no table until calculate runs again.
        /// </summary>
        public DetPond_RoutingTable Det_RoutingTable;
        private DischargeRelationType dischargeRelationType;

        #endregion

        #region - Constructor and Create methods -
        public DetPond_RountingTableList() { }
        public DetPond_RountingTableList(ARIValues ari, InflowHydrograph hydroTable, IList<StorageRelation> storageRelations, IList<IDischargeRelation> dischargeRelations, IList<StorageOutflow> outflows
            , double initialWaterLevel, double invertLevel, int diameter, int nos, DischargeRelationType type, double currStormDuration)
        {
            this.Ari = ari;
            this.CurrStormDuration = currStormDuration;

            this.HydroTable = hydroTable;
            this.StorageRelations = storageRelations;
            this.DischargeRelations = dischargeRelations;
            this.Outflows = outflows;
            this.InitialWaterLevel = initialWaterLevel;
            this.IL = invertLevel;
            this.Diameter = diameter;
            this.Nos = nos;
            this.dischargeRelationType = type;
        }

        /// <summary>
        /// Takes width and depth instead of a diameter and sets Diameter to 0; the other overload
        /// leaves Width and Depth at their defaults.
        /// </summary>
        public DetPond_RountingTableList(ARIValues ari, InflowHydrograph hydroTable, IList<StorageRelation> storageRelations, IList<IDischargeRelation> dischargeRelations, IList<StorageOutflow> outflows
            , double initialWaterLevel, double invertLevel, int width, int depth, int nos, DischargeRelationType type, double currStormDuration)
        {
            this.Ari = ari;
            this.CurrStormDuration = currStormDuration;
            this.HydroTable = hydroTable;
            this.StorageRelations = storageRelations;
            this.DischargeRelations = dischargeRelations;
            this.Outflows = outflows;
            this.InitialWaterLevel = initialWaterLevel;
            this.IL = invertLevel;
            this.Width = width;
            this.Depth = depth;
            this.Nos = nos;
            this.dischargeRelationType = type;
            this.Diameter = 0;
        }

        /// <summary>
        /// Replaces any earlier table with a new one. InitialWaterLevel is set before Create
        /// because Create reads it to seed the first water level and the starting N and P values.
        /// </summary>
        public void calculate()
        {
            Det_RoutingTable = new DetPond_RoutingTable();
            Det_RoutingTable.InitialWaterLevel = this.InitialWaterLevel;
            Det_RoutingTable.Create(CurrStormDuration, HydroTable, StorageRelations, DischargeRelations, Outflows);
        }

        #endregion

        #region - Serializer and Deserializer methods-

        public void Serialize(BinaryWriter writer)
        {
            int serialver = 3;

            writer.Write(serialver);

            writer.Write(InitialWaterLevel);
            writer.Write(IL);
            writer.Write(Diameter);
            writer.Write(Nos);
            // Enum values are stored by name and read back with Enum.Parse, so a renamed ARIValues
            // or DischargeRelationType member makes older streams fail to load.
            writer.Write(Ari.ToString());
            writer.Write(dischargeRelationType.ToString());
            writer.Write(CurrStormDuration);

            //Inflow
            writer.Write(HydroTable != null);
            // Each optional part is preceded by a bool flag. When the flag is false, nothing else
            // is written for that part and the reader does not look for it.
            HydroTable?.Serialize(writer);

            //StoargeRelations
            writer.Write(StorageRelations != null);
            if (StorageRelations != null)
            {
                writer.Write(StorageRelations.Count);
                foreach (StorageRelation item in StorageRelations)
                {
                    item.Serialize(writer);
                }
            }

            //dischargeRelations
            writer.Write(DischargeRelations != null);
            if (DischargeRelations != null)
            {
                writer.Write(DischargeRelations.Count);
                // No type tag is written per item. The reader picks the concrete class for every
                // item from dischargeRelationType, so all items are expected to be of the one type
                // that field names.
                foreach (IDischargeRelation item in DischargeRelations)
                {
                    item.Serialize(writer);
                }
            }

            //outflows
            writer.Write(Outflows != null);
            if (Outflows != null)
            {
                writer.Write(Outflows.Count);
                foreach (StorageOutflow item in Outflows)
                {
                    item.Serialize(writer);
                }
            }

            // Width and Depth come after the lists, and deserialize3 reads them in the same place;
            // the field order in both methods must stay in step.
            writer.Write(Width);
            writer.Write(Depth);
        }

        public void Deserialize(BinaryReader reader)
        {
            //Check Serial Version
            int serialver = reader.ReadInt32();

            // Any version other than 3 reads nothing further and leaves every field unchanged.
            if (serialver == 3)
            {
                deserialize3(reader);
            }
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them. A list whose flag is false is
        /// not assigned, so it keeps whatever value the instance already held.
        /// </summary>
        private void deserialize3(BinaryReader reader)
        {
            InitialWaterLevel = reader.ReadDouble();
            IL = reader.ReadDouble();
            Diameter = reader.ReadInt32();
            Nos = reader.ReadInt32();
            Ari = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
            dischargeRelationType = (DischargeRelationType)Enum.Parse(typeof(DischargeRelationType), reader.ReadString());
            CurrStormDuration = reader.ReadDouble();


            //inflow
            if (reader.ReadBoolean())
            {
                HydroTable = new InflowHydrograph();
                HydroTable.Deserialize(reader);
            }

            //Stroage relatoins
            if (reader.ReadBoolean())
            {
                int cnt = reader.ReadInt32();
                StorageRelations = new List<StorageRelation>();

                for (int i = 0; i < cnt; i++)
                {
                    StorageRelation item = new StorageRelation();
                    item.Deserialize(reader);
                    StorageRelations.Add(item);
                }
            }

            //Discharge relations
            if (reader.ReadBoolean())
            {
                int cnt = reader.ReadInt32();
                DischargeRelations = new List<IDischargeRelation>();

                for (int i = 0; i < cnt; i++)
                {
                    // dischargeRelationType was read earlier in this method, which is why it can
                    // choose the class here: Orifice for the Orifice type, Weir for any other
                    // value.
                    if (dischargeRelationType == DischargeRelationType.Orifice)
                    {
                        DischargeRelation_Orifice item = new DischargeRelation_Orifice();
                        item.Deserialize(reader);
                        DischargeRelations.Add(item);
                    }
                    else
                    {
                        DischargeRelation_Weir item = new DischargeRelation_Weir();
                        item.Deserialize(reader);
                        DischargeRelations.Add(item);
                    }
                }
            }

            //outflows
            if (reader.ReadBoolean())
            {
                int cnt = reader.ReadInt32();
                Outflows = new List<StorageOutflow>();

                for (int i = 0; i < cnt; i++)
                {
                    StorageOutflow item = new StorageOutflow();
                    item.Deserialize(reader);
                    Outflows.Add(item);
                }
            }

            Width = reader.ReadInt32();
            Depth = reader.ReadInt32();
        }

        #endregion

        /// <summary>
        /// CopyTo and CopyFrom both delegate to Copy.CopyObject, with source and target swapped.
        /// </summary>
        public void CopyTo(DetPond_RountingTableList target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetPond_RountingTableList source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
