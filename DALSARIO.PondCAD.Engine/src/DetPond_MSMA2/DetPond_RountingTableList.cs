/*
 * Keeps the inputs for one pond routing run (Ari, a storm duration, an inflow hydrograph, storage,
 * discharge and outflow relation lists, an initial water level) together with IL, Diameter, Width,
 * Depth and Nos, and builds a DetPond_RoutingTable from them when calculate is called. The two
 * parameterised constructors differ only in taking a diameter or a width and depth. calculate
 * passes the stored hydrograph and lists to DetPond_RoutingTable.Create. Serialize writes a
 * versioned binary layout, and Deserialize dispatches on its leading version number to one of
 * three readers, of which deserialize3 matches what Serialize writes; the computed table is not
 * part of that layout.
 */
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public class DetPond_RountingTableList : IMESSerialize, IMESCopy<DetPond_RountingTableList>
    {
        /// <summary>
        /// Private, so it reaches the routing only through calculate, which copies it onto the new
        /// table before Create reads it for the first row.
        /// </summary>
        private double InitialWaterLevel;
        public double IL;
        /// <summary>
        /// The round-basin constructor sets Diameter and leaves Width and Depth at their default 0;
        /// the rectangular one sets Width and Depth and forces Diameter to 0.
        /// </summary>
        public int Diameter;
        public int Width;
        public int Depth;
        public int Nos;
        public ARIValues Ari;
        /// <summary>
        /// Passed to Create as the critical duration, which selects the hydrograph entry whose
        /// inflows are routed; the private setter means only the constructors and the readers
        /// change it.
        /// </summary>
        public double CurrStormDuration { get; private set; }
        private InflowHydrograph HydroTable;
        private IList<StorageRelation> StorageRelations;
        /// <summary>
        /// Each element must be of the concrete kind named by dischargeRelationType, because the
        /// readers rebuild every element as DischargeRelation_Orifice when that type is Orifice and
        /// as DischargeRelation_BCWeir otherwise.
        /// </summary>
        private IList<IDischargeRelation> DischargeRelations;
        private IList<StorageOutflow> Outflows;
        /// <summary>
        /// Null until calculate runs, and each call replaces it with a new table. Serialize does
        /// not write it, so after Deserialize it keeps whatever it held before.
        /// </summary>
        public DetPond_RoutingTable Det_RoutingTable;

        /// <summary>
        /// Decides the concrete class the readers create for each discharge relation. Version 2 and
        /// 3 streams store it as an enum name; deserialize1 uses the value already on the instance.
        /// </summary>
        private DischargeRelationType dischargeRelationType;

        #region constructors

        /// <summary>
        /// Leaves every list and the hydrograph null; Deserialize fills them, and calculate relies
        /// on them being set because Create reads them directly.
        /// </summary>
        public DetPond_RountingTableList()
        { }


        /// <summary>
        /// Round Basin
        /// </summary>
        /// <param name="ari"></param>
        /// <param name="hydroTable"></param>
        /// <param name="storageRelations"></param>
        /// <param name="dischargeRelations">
        /// normally should be type of discharge relation: Orifice
        /// </param>
        /// <param name="outflows"></param>
        /// <param name="initialWaterLevel"></param>
        public DetPond_RountingTableList(ARIValues ari, InflowHydrograph hydroTable,
            IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations,
            IList<StorageOutflow> outflows,
            double initialWaterLevel,
            double invertLevel,
            int diameter,
            int nos,
            DischargeRelationType type,
            double currStormDuration)
        {
            // Keeps references to the caller's hydrograph and lists rather than copies, so later
            // changes the caller makes to those lists show up in the next calculate.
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
        /// Rectangular Basin
        /// </summary>
        /// <param name="ari"></param>
        /// <param name="hydroTable"></param>
        /// <param name="storageRelations"></param>
        /// <param name="dischargeRelations">
        /// normally should be type of discharge relation: Orifice
        /// </param>
        /// <param name="outflows"></param>
        public DetPond_RountingTableList(ARIValues ari, InflowHydrograph hydroTable,
            IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations,
            IList<StorageOutflow> outflows,
            double initialWaterLevel,
            double invertLevel,
            int width,
            int depth,
            int nos,
            DischargeRelationType type,
            double currStormDuration)
        {
            // Same assignments as the round-basin constructor, except that Width and Depth are set
            // instead of Diameter.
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
            this.Diameter = 0; //set it to zero
        }

        #endregion


        /// <summary>
        /// Builds a fresh routing table from the stored inputs. RationalMethod chooses the inflow
        /// source inside Create, and timeStep is the step in minutes used for the time column and
        /// for K.
        /// </summary>
        public void calculate(bool RationalMethod, int timeStep)
        {
            Det_RoutingTable = new DetPond_RoutingTable();
            // Must be set before Create, which reads InitialWaterLevel in its first step to
            // interpolate the starting K value.
            Det_RoutingTable.InitialWaterLevel = this.InitialWaterLevel;
            Det_RoutingTable.Create(CurrStormDuration, HydroTable, StorageRelations, DischargeRelations, Outflows, RationalMethod, timeStep);
        }

        #region Serialization & Copy Operations

        public void Serialize(BinaryWriter writer)
        {
            // Version 3 layout: the scalars, the enum names, the hydrograph and each list behind a
            // presence flag, then Width and Depth. deserialize3 reads the same fields in the same
            // order, so any change here needs a new version number and reader.
            int version = 3;
            writer.Write(version);

            writer.Write(this.InitialWaterLevel);
            writer.Write(this.IL);
            writer.Write(this.Diameter);
            writer.Write(this.Nos);
            // Enum values are written as names and read back with Enum.Parse, so a name no longer
            // in ARIValues or DischargeRelationType makes Enum.Parse throw while reading.
            writer.Write(this.Ari.ToString());
            writer.Write(this.dischargeRelationType.ToString());
            writer.Write(this.CurrStormDuration);
            // A false flag means no hydrograph bytes follow; the readers then keep the instance's
            // current hydrograph.
            writer.Write(this.HydroTable != null);
            this.HydroTable?.Serialize(writer);
            
            //storage list
            writer.Write(this.StorageRelations != null);
            // Each list is written as a presence flag, then, only when present, its count followed
            // by each element's own serialized form; an empty list writes true and a count of 0.
            if (this.StorageRelations != null)
            {
                writer.Write(this.StorageRelations.Count);
                foreach (var i in this.StorageRelations)
                {
                    i.Serialize(writer);
                }
            }

            //discharge list
            writer.Write(this.DischargeRelations != null);
            if (this.DischargeRelations != null)
            {
                writer.Write(this.DischargeRelations.Count);
                foreach (var i in this.DischargeRelations)
                {
                    // Elements serialize through the interface, so the bytes carry no per-element
                    // type marker; reading relies on dischargeRelationType alone.
                    i.Serialize(writer);
                }
            }

            //outflow list
            writer.Write(this.Outflows != null);
            if (this.Outflows != null)
            {
                writer.Write(this.Outflows.Count);
                foreach (var i in this.Outflows)
                {
                    i.Serialize(writer);
                }
            }
            // Width and Depth come after all lists, so the version 3 layout is the version 2
            // layout with two trailing ints.
            writer.Write(this.Width);
            writer.Write(this.Depth);
        }

        public void Deserialize(BinaryReader reader)
        {
            // A version other than 1, 2 or 3 matches no case: only the version int is consumed and
            // the instance keeps its current state.
            int version = reader.ReadInt32();

            switch (version)
            {
                case 1:
                    deserialize1(reader);
                    break;
                case 2:
                    deserialize2(reader);
                    break;
                case 3:
                    deserialize3(reader);
                    break;
            }
        }

        /// <summary>
        /// Version 1 stored no discharge relation type, so the relation kind comes from the type
        /// already on this instance. It also writes into the existing hydrograph and lists, and
        /// creates them first when they are missing.
        /// </summary>
        private void deserialize1(BinaryReader reader)
        {
            this.InitialWaterLevel = reader.ReadDouble();
            this.IL = reader.ReadDouble();
            this.Diameter = reader.ReadInt32();
            this.Nos = reader.ReadInt32();
            this.Ari = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
            this.CurrStormDuration = reader.ReadDouble();
            // When the flag is false the current HydroTable stays untouched, whether or not it is
            // null.
            if (reader.ReadBoolean())
            {
                this.HydroTable = this.HydroTable ?? new InflowHydrograph();
                this.HydroTable.Deserialize(reader);
            }

            if (reader.ReadBoolean())
            {
                this.StorageRelations = this.StorageRelations ?? new List<StorageRelation>();
                // Clearing before adding keeps earlier elements from mixing with the stored ones
                // when an existing list is reused.
                this.StorageRelations.Clear();
                int storageCount = reader.ReadInt32();
                for (int i = 0; i < storageCount; i++)
                {
                    StorageRelation storageRelation = new StorageRelation();
                    storageRelation.Deserialize(reader);
                    this.StorageRelations.Add(storageRelation);
                }
            }

            //discharge
            if (reader.ReadBoolean())
            {
                this.DischargeRelations = this.DischargeRelations ?? new List<IDischargeRelation>();
                this.DischargeRelations.Clear();
                int dischargeCount = reader.ReadInt32();
                for (int i = 0; i < dischargeCount; i++)
                {
                    // The check runs for every element, but dischargeRelationType does not change
                    // inside the loop, so all elements get the same class.
                    if (dischargeRelationType == DischargeRelationType.Orifice)
                    {
                        DischargeRelation_Orifice orifice = new DischargeRelation_Orifice();
                        orifice.Deserialize(reader);
                        this.DischargeRelations.Add(orifice);
                    }
                    else
                    {
                        // The weir is created with zero arguments and then reads its state from
                        // the stream through its own Deserialize.
                        DischargeRelation_BCWeir weir = new DischargeRelation_BCWeir(0, 0, 0, 0);
                        weir.Deserialize(reader);
                        this.DischargeRelations.Add(weir);
                    }
                }
            }

            //outflow
            if (reader.ReadBoolean())
            {
                this.Outflows = this.Outflows ?? new List<StorageOutflow>();
                this.Outflows.Clear();
                int outflowCount = reader.ReadInt32();
                for (int i = 0; i < outflowCount; i++)
                {
                    StorageOutflow outflow = new StorageOutflow();
                    outflow.Deserialize(reader);
                    this.Outflows.Add(outflow);
                }
            }
        }

        /// <summary>
        /// Differs from version 1 in reading the discharge relation type from the stream and in
        /// assigning new hydrograph and list objects; Width and Depth are not in this layout, so
        /// they keep their current values.
        /// </summary>
        private void deserialize2(BinaryReader reader)
        {
            this.InitialWaterLevel = reader.ReadDouble();
            this.IL = reader.ReadDouble();
            this.Diameter = reader.ReadInt32();
            this.Nos = reader.ReadInt32();
            this.Ari = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
            // Read before the discharge list, which lets the loop below choose the relation class
            // from the stream's own type.
            this.dischargeRelationType = (DischargeRelationType)Enum.Parse(typeof(DischargeRelationType), reader.ReadString());
            this.CurrStormDuration = reader.ReadDouble();
            if (reader.ReadBoolean())
            {
                this.HydroTable = new InflowHydrograph();
                this.HydroTable.Deserialize(reader);
            }

            if (reader.ReadBoolean())
            {

                int storageCount = reader.ReadInt32();
                // A present list replaces the field with a new one; an absent list leaves the old
                // field in place.
                this.StorageRelations = new List<StorageRelation>();

                for (int i = 0; i < storageCount; i++)
                {
                    StorageRelation storageRelation = new StorageRelation();
                    storageRelation.Deserialize(reader);
                    this.StorageRelations.Add(storageRelation);
                }
            }

            //discharge
            if (reader.ReadBoolean())
            {

                int dischargeCount = reader.ReadInt32();
                this.DischargeRelations = new List<IDischargeRelation>();

                for (int i = 0; i < dischargeCount; i++)
                {
                    if (dischargeRelationType == DischargeRelationType.Orifice)
                    {
                        DischargeRelation_Orifice orifice = new DischargeRelation_Orifice();
                        orifice.Deserialize(reader);
                        this.DischargeRelations.Add(orifice);
                    }
                    else
                    {
                        DischargeRelation_BCWeir weir = new DischargeRelation_BCWeir(0, 0, 0, 0);
                        weir.Deserialize(reader);
                        this.DischargeRelations.Add(weir);
                    }
                }
            }

            //outflow
            if (reader.ReadBoolean())
            {

                int outflowCount = reader.ReadInt32();
                this.Outflows = new List<StorageOutflow>();

                for (int i = 0; i < outflowCount; i++)
                {
                    StorageOutflow outflow = new StorageOutflow();
                    outflow.Deserialize(reader);
                    this.Outflows.Add(outflow);
                }
            }
        }

        /// <summary>
        /// Same as deserialize2 followed by Width and Depth, matching the field order Serialize
        /// writes.
        /// </summary>
        private void deserialize3(BinaryReader reader)
        {
            this.InitialWaterLevel = reader.ReadDouble();
            this.IL = reader.ReadDouble();
            this.Diameter = reader.ReadInt32();
            this.Nos = reader.ReadInt32();
            this.Ari = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
            this.dischargeRelationType = (DischargeRelationType)Enum.Parse(typeof(DischargeRelationType), reader.ReadString());
            this.CurrStormDuration = reader.ReadDouble();
            if (reader.ReadBoolean())
            {
                this.HydroTable = new InflowHydrograph();
                this.HydroTable.Deserialize(reader);
            }

            if (reader.ReadBoolean())
            {

                int storageCount = reader.ReadInt32();
                this.StorageRelations = new List<StorageRelation>();

                for (int i = 0; i < storageCount; i++)
                {
                    StorageRelation storageRelation = new StorageRelation();
                    storageRelation.Deserialize(reader);
                    this.StorageRelations.Add(storageRelation);
                }
            }

            //discharge
            if (reader.ReadBoolean())
            {

                int dischargeCount = reader.ReadInt32();
                this.DischargeRelations = new List<IDischargeRelation>();

                for (int i = 0; i < dischargeCount; i++)
                {
                    if (dischargeRelationType == DischargeRelationType.Orifice)
                    {
                        DischargeRelation_Orifice orifice = new DischargeRelation_Orifice();
                        orifice.Deserialize(reader);
                        this.DischargeRelations.Add(orifice);
                    }
                    else
                    {
                        DischargeRelation_BCWeir weir = new DischargeRelation_BCWeir(0, 0, 0, 0);
                        weir.Deserialize(reader);
                        this.DischargeRelations.Add(weir);
                    }
                }
            }

            //outflow
            if (reader.ReadBoolean())
            {

                int outflowCount = reader.ReadInt32();
                this.Outflows = new List<StorageOutflow>();

                for (int i = 0; i < outflowCount; i++)
                {
                    StorageOutflow outflow = new StorageOutflow();
                    outflow.Deserialize(reader);
                    this.Outflows.Add(outflow);
                }
            }

            // Read last because Serialize writes them after the outflow list; reading them earlier
            // would take bytes from the list data.
            this.Width = reader.ReadInt32();
            this.Depth = reader.ReadInt32();


        }

        #endregion

        private void writeArray(BinaryWriter writer, List<double> arr)
        {
            writer.Write(arr.Count);
            for (int i = 0; i < arr.Count; ++i)
            {
                writer.Write(arr[i]);
            }
        }

        private List<double> readArray(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            List<double> list = new List<double>(count);
            for (int i = 0; i < count; ++i)
            {
                list.Add(reader.ReadDouble());
            }

            return list;
        }

        #region Copy Operations

        /// <summary>
        /// Both directions go through Copy.CopyObject with the source as the first argument and the
        /// target as the second.
        /// </summary>
        public void CopyTo(DetPond_RountingTableList target)
        {
            Copy.CopyObject<DetPond_RountingTableList>(this, target);
        }

        public void CopyFrom(DetPond_RountingTableList source)
        {
            Copy.CopyObject<DetPond_RountingTableList>(source, this);
        }

        #endregion

    }
}
