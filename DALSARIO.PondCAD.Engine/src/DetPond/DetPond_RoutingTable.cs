/*
 * Routes an inflow hydrograph through a pond in 5-minute steps. Create fills parallel column lists
 * (inflow, the N and P sums, outflow, water level) and interpolates each step's outflow and level
 * between the Stage, Discharge and K rows taken from the discharge and outflow relations. The
 * interpolation brackets for each step are kept in the S_range to Y_range lists, one entry behind
 * the main columns. PrintOutput writes the table as tab-separated text. Serialize and Deserialize
 * store each column as a count-prefixed list of doubles, and two older fixed-length layouts can
 * still be read.
 */
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class DetPond_RoutingTable : IMESSerialize, IMESCopy<DetPond_RoutingTable>
    {
        #region - Public Properties -
        public double InitialWaterLevel { get; set; }
        public ARIValues ARI { get; private set; }

        /// <summary>
        /// Time, Inflow, InflowCumulated, N, P, Outflow and WaterLevel get one entry per time step.
        /// Stage, Depth, Discharge, Storage and K get one entry per relation row. The range lists
        /// get one entry per step after the first.
        /// </summary>
        public List<double> Time;
        public List<double> Inflow;
        public List<double> InflowCumulated;
        public List<double> N;
        public List<double> P;
        public List<double> Outflow;
        public List<double> WaterLevel;
        public List<double> Stage;
        public List<double> Depth;
        public List<double> Discharge;
        public List<double> Storage;
        public List<double> K;
        public List<double> S_range;
        public List<double> T_range;
        public List<double> U_range;
        public List<double> V_range;
        public List<double> W_range;
        public List<double> Y_range;
        #endregion

        /// <summary>
        /// Set by buildArrays, where Create passes the larger of the discharge and outflow counts
        /// as a capacity hint. The version 1 and 2 readers also use it as the fixed length of every
        /// column.
        /// </summary>
        public int MaxCount { get; private set; }

        /// <summary>
        /// Replaces every column with a new empty list, so any earlier contents are discarded.
        /// </summary>
        private void buildArrays(int count)
        {
            Time = new List<double>(count);
            Inflow = new List<double>(count);
            InflowCumulated = new List<double>(count);
            N = new List<double>(count);
            P = new List<double>(count);
            Outflow = new List<double>(count);
            WaterLevel = new List<double>(count);
            Stage = new List<double>(count);
            Depth = new List<double>(count);
            Discharge = new List<double>(count);
            Storage = new List<double>(count);
            K = new List<double>(count);
            S_range = new List<double>(count);
            T_range = new List<double>(count);
            U_range = new List<double>(count);
            V_range = new List<double>(count);
            W_range = new List<double>(count);
            Y_range = new List<double>(count);
            MaxCount = count;
        }

        /// <summary>
        /// Skips index 0 and returns the first index whose value is at or below double.Epsilon
        /// after a positive value has been seen; otherwise it returns 0. Example: 0, 0, 1.2, 0.5,
        /// 0, 0 gives 4; 0, 0, 0 and 0, 1, 2 both give 0.
        /// </summary>
        public int GetIndexOfFirstZeroAtEnd(List<double> outflow)
        {
            int zeroStart = 0;
            bool fullZero = true;
            for (int i = 1; i < outflow.Count; i++)
            {
                if (outflow[i] > double.Epsilon)
                {
                    fullZero = false;
                }

                if (outflow[i] <= double.Epsilon && fullZero == false)
                {
                    zeroStart = i;
                    break;
                }
            }

            return zeroStart;
        }

        public void Create(double criticalDuration, InflowHydrograph hydroTable, IList<StorageRelation> storageRelations
                            , IList<IDischargeRelation> dischargeRelations, IList<StorageOutflow> outflows)
        {
            ARI = hydroTable.ARI;
            double timeInterval = 5.0;// Parameter for change

            int maxRoutingCount = Math.Max(dischargeRelations.Count, outflows.Count);
            this.buildArrays(maxRoutingCount);

            Time.Add(0);

            int count = 0;

            // The entry for the chosen duration supplies the inflow totals and their time
            // intervals.
            InflowHydrograph.TcInflowsMap tcInflowMap = hydroTable[criticalDuration].Value;

            //Create Inflow
            Inflow.Add(0);

            // Only the first interval is tested. If it is 5, the totals are used as they are.
            // Otherwise each step is split into TimeIntervals[i]/5 sub-steps (integer division)
            // that rise linearly from the previous total to this one. Example: intervals 10 and 10
            // with totals 4 and 8 give 2, 4, 6, 8 after the leading 0.
            if (tcInflowMap.TimeIntervals[0] == 5)
            {
                Inflow.AddRange(tcInflowMap.InflowsTotal);
            }
            else
            {
                for (int i = 0; i < tcInflowMap.InflowsTotal.Count(); i++)
                {
                    if (i == 0)
                    {
                        // For the first step the ramp starts from 0. A step shorter than 5 minutes
                        // gives interval 0 and adds no rows.
                        int interval = tcInflowMap.TimeIntervals[0] / (int)timeInterval;

                        for (int j = 1; j <= interval; j++)
                        {
                            double inflow = ((double)j / interval) * tcInflowMap.InflowsTotal[i];
                            Inflow.Add(inflow);
                        }
                    }
                    else
                    {
                        int interval = tcInflowMap.TimeIntervals[i] / (int)timeInterval;

                        for (int j = 1; j <= interval; j++)
                        {
                            double inflow = ((double)j / interval) * (tcInflowMap.InflowsTotal[i] - tcInflowMap.InflowsTotal[i - 1]) + tcInflowMap.InflowsTotal[i - 1];
                            Inflow.Add(inflow);
                        }
                    }
                }

            }

            count += Inflow.Count;

            InflowCumulated.Add(0);

            // Each entry is the sum of this inflow and the previous one, not a running total;
            // inflows 0, 2, 4, 6 give 0, 2, 6, 10.
            for (int i = 1; i < count; i++)
            {
                double val = Inflow[i] + Inflow[i - 1];
                InflowCumulated.Add(val);
            }

            //Create Storage Relation
            for (int i = 0; i < storageRelations.Count; i++)
            {
                Depth.Add(storageRelations[i].Depth);
                Storage.Add(storageRelations[i].TotalStorage);
            }

            // The routing loop looks up Discharge and Stage with indices found in K. The discharge
            // relations and outflows are therefore expected to describe the same rows in the same
            // order.
            for (int i = 0; i < dischargeRelations.Count; i++)
            {
                Discharge.Add(dischargeRelations[i].TotalDischarge);
                Stage.Add(dischargeRelations[i].Stage);
            }

            for (int i = 0; i < outflows.Count; i++)
            {
                K.Add(outflows[i].K);
            }


            //Create Outflow
            WaterLevel.Add(InitialWaterLevel);

            int higherIndex, lowerIndex;
            // Seeds N[0] and P[0] by interpolating K against Stage at the initial water level.
            // Example: Stage 10 and 11 with K 0 and 20 at level 10.5 gives t = 20 × 0.5 / 1 = 10,
            // so both start at 10. Outside the bracketed range both start at 0.
            ValuesInBetween.InBetweenIndex(Stage, InitialWaterLevel, out lowerIndex, out higherIndex);
            if (lowerIndex >= 0 && lowerIndex < K.Count)
            {
                double t = ((K[higherIndex] - K[lowerIndex]) * (InitialWaterLevel - Stage[lowerIndex]) / (Stage[higherIndex] - Stage[lowerIndex]));
                N.Add(K[lowerIndex] + t);//Parameter for Change  Because Outflow[0] = 0

                P.Add(K[lowerIndex] + t);
            }
            else
            {
                N.Add(0); //Parameter for Change  Because Outflow[0] = 0

                P.Add(0);
            }

            //Add start up value
            Outflow.Add(0);
            // Row 0 holds the start state; i2 is the row being computed.
            int i2 = 1;

            bool keepLooping = false;

            // Steps run at least until every InflowCumulated entry has been used. Once any outflow
            // appears, keepLooping holds the loop open until the stop test below.
            while (keepLooping || i2 <= InflowCumulated.Count)
            {
                Time.Add(i2 * timeInterval);

                // P is the previous N plus this step's inflow sum. Past the end of the hydrograph
                // the inflow term is 0, so the pond only drains.
                double next_P = N[i2 - 1] + (i2 < InflowCumulated.Count ? InflowCumulated[i2] : 0);

                P.Add(next_P);
                double rangeTop, rangeBottom;
                // Brackets P between two K values and their row indices. The range lists hold no
                // entry for row 0, so the entry for row i2 sits at i2 - 1.
                ValuesInBetween.InBetween(K, next_P, out rangeTop, out rangeBottom);
                S_range.Add(rangeBottom);
                T_range.Add(rangeTop);

                ValuesInBetween.InBetweenIndex(K, next_P, out higherIndex, out lowerIndex);
                U_range.Add(Discharge[higherIndex]);
                V_range.Add(Discharge[lowerIndex]);
                W_range.Add(Stage[higherIndex]);
                Y_range.Add(Stage[lowerIndex]);

                int validIndex = i2 - 1;

                // Fraction of the way from T to S at which P lies; it is 0 when S is not above T
                // and is never negative. Example: T 10, S 30, P 20 gives 0.5; with V 1 and U 3 the
                // outflow is 1 + 0.5 × 2 = 2, rounded to 3 places.
                double denominator = S_range[validIndex] - T_range[validIndex];
                double value = denominator <= 0 ? 0 : Math.Max(0, (next_P - T_range[validIndex]) / denominator);

                double qValue = Math.Round(V_range[validIndex] + value * (U_range[validIndex] - V_range[validIndex]), 3);

                Outflow.Add(qValue);
                // Water level uses the same fraction, between Y and W.
                WaterLevel.Add(Y_range[validIndex] + value * (W_range[validIndex] - Y_range[validIndex]));
                // The next N is P minus twice the outflow, floored at 0; P 20 and Q 2 give 16.
                N.Add((next_P - (2 * qValue)) < 0 ? 0 : (next_P - (2 * qValue)));

                if (!keepLooping && qValue > 0)
                {
                    keepLooping = true;
                }

                // Stops at the first zero outflow after outflow has begun, but only once the time
                // passes tcInflowMap.Count × TimeIntervals[0] minutes. For example, 6 steps of 10
                // minutes means no stop before 60 minutes.
                if (keepLooping && qValue <= 0 && tcInflowMap.Count * tcInflowMap.TimeIntervals[0] < i2 * timeInterval)
                {
                    break;
                }

                i2++;
            }
        }

        /// <summary>
        /// Writes one line per K row with twelve columns, then one line per interpolation entry.
        /// Any exception is caught and ignored, so the text simply ends where the failure happened.
        /// </summary>
        public void PrintOutput(StreamWriter f)
        {
            try
            {
                f.WriteLine("Route table: " + ARI.ToString());
                f.WriteLine();

                for (int i = 0; i < K.Count; i++)
                {
                    f.WriteLine("{0}\t{1:N3}\t{2:N4}\t{3:N3}\t{4:N3}\t{5:N3}\t{6:N3}\t{7:N3}\t{8:N3}\t{9:N3}\t{10:N3}\t{11:N3}",
                        this.Time[i], this.Inflow[i], this.InflowCumulated[i], this.N[i], this.P[i], this.Outflow[i],
                        this.WaterLevel[i], this.Stage[i], this.Depth[i], this.Discharge[i], this.Storage[i], this.K[i]);
                }
                f.WriteLine();

                f.WriteLine("Interpolation range:");
                for (int i = 0; i < S_range.Count; i++)
                {
                    f.WriteLine("{0:N3}\t{1:N3}\t{2:N3}\t{3:N3}\t{4:N3}\t{5:N3}", this.S_range[i], this.T_range[i], this.U_range[i], this.V_range[i], this.W_range[i], this.Y_range[i]);
                }
                f.WriteLine();
            }
            catch { }
        }

        #region - Serializer and Deserializer methods-
        /// <summary>
        /// Layout: version, ARI name, InitialWaterLevel, then each column as a count followed by
        /// its doubles, in the order case 3 of Deserialize reads them. MaxCount is not written.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int serialver = 3;

            writer.Write(serialver);

            writer.Write(ARI.ToString());
            writer.Write(InitialWaterLevel);

            this.writeArray(writer, Time);
            this.writeArray(writer, Inflow);
            this.writeArray(writer, InflowCumulated);
            this.writeArray(writer, N);
            this.writeArray(writer, P);
            this.writeArray(writer, Outflow);
            this.writeArray(writer, WaterLevel);
            this.writeArray(writer, Stage);
            this.writeArray(writer, Depth);
            this.writeArray(writer, Discharge);
            this.writeArray(writer, Storage);
            this.writeArray(writer, K);
            this.writeArray(writer, S_range);
            this.writeArray(writer, T_range);
            this.writeArray(writer, U_range);
            this.writeArray(writer, V_range);
            this.writeArray(writer, W_range);
            this.writeArray(writer, Y_range);
        }

        private void writeArray(BinaryWriter writer, List<double> arr)
        {
            writer.Write(arr.Count);

            for (int i = 0; i < arr.Count; i++)
            {
                writer.Write(arr[i]);
            }
        }

        private void writeArrayOld(BinaryWriter writer, double[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                writer.Write(arr[i]);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            //Check Serial Version
            int serialver = reader.ReadInt32();

            // Versions 1 and 2 store every column as exactly MaxCount doubles with no per-column
            // count; version 2 adds InitialWaterLevel after ARI. Any other version reads nothing
            // further.
            switch (serialver)
            {
                case 1: //Old Serialize Version
                    ARI = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
                    int maxCount1 = reader.ReadInt32();

                    MaxCount = maxCount1;

                    // A zero count returns before any column is read, leaving the lists as they
                    // were.
                    if (maxCount1 == 0)
                    {
                        return;
                    }

                    Time = readArrayOld(reader).ToList();
                    Inflow = readArrayOld(reader).ToList(); ;
                    InflowCumulated = readArrayOld(reader).ToList(); ;
                    N = readArrayOld(reader).ToList(); ;
                    P = readArrayOld(reader).ToList(); ;
                    Outflow = readArrayOld(reader).ToList(); ;
                    WaterLevel = readArrayOld(reader).ToList(); ;
                    Stage = readArrayOld(reader).ToList(); ;
                    Depth = readArrayOld(reader).ToList(); ;
                    Discharge = readArrayOld(reader).ToList(); ;
                    Storage = readArrayOld(reader).ToList(); ;
                    K = readArrayOld(reader).ToList(); ;
                    S_range = readArrayOld(reader).ToList(); ;
                    T_range = readArrayOld(reader).ToList(); ;
                    U_range = readArrayOld(reader).ToList(); ;
                    V_range = readArrayOld(reader).ToList(); ;
                    W_range = readArrayOld(reader).ToList(); ;
                    Y_range = readArrayOld(reader).ToList(); ;
                    this.buildArrays(0);
                    break;

                case 2: //Old Serialize Version
                    ARI = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
                    InitialWaterLevel = reader.ReadDouble();
                    int maxCount = reader.ReadInt32();

                    MaxCount = maxCount;

                    if (maxCount == 0)
                    {
                        return;
                    }

                    Time = readArrayOld(reader).ToList();
                    Inflow = readArrayOld(reader).ToList(); ;
                    InflowCumulated = readArrayOld(reader).ToList(); ;
                    N = readArrayOld(reader).ToList(); ;
                    P = readArrayOld(reader).ToList(); ;
                    Outflow = readArrayOld(reader).ToList(); ;
                    WaterLevel = readArrayOld(reader).ToList(); ;
                    Stage = readArrayOld(reader).ToList(); ;
                    Depth = readArrayOld(reader).ToList(); ;
                    Discharge = readArrayOld(reader).ToList(); ;
                    Storage = readArrayOld(reader).ToList(); ;
                    K = readArrayOld(reader).ToList(); ;
                    S_range = readArrayOld(reader).ToList(); ;
                    T_range = readArrayOld(reader).ToList(); ;
                    U_range = readArrayOld(reader).ToList(); ;
                    V_range = readArrayOld(reader).ToList(); ;
                    W_range = readArrayOld(reader).ToList(); ;
                    Y_range = readArrayOld(reader).ToList(); ;
                    this.buildArrays(0);
                    break;
                case 3: //Current return version
                    ARI = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
                    InitialWaterLevel = reader.ReadDouble();

                    Time = readArray(reader);
                    Inflow = readArray(reader); ;
                    InflowCumulated = readArray(reader); ;
                    N = readArray(reader); ;
                    P = readArray(reader); ;
                    Outflow = readArray(reader); ;
                    WaterLevel = readArray(reader); ;
                    Stage = readArray(reader); ;
                    Depth = readArray(reader); ;
                    Discharge = readArray(reader); ;
                    Storage = readArray(reader); ;
                    K = readArray(reader); ;
                    S_range = readArray(reader); ;
                    T_range = readArray(reader); ;
                    U_range = readArray(reader); ;
                    V_range = readArray(reader); ;
                    W_range = readArray(reader); ;
                    Y_range = readArray(reader); ;
                    break;
            }
        }

        /// <summary>
        /// Reads the count-prefixed form written by writeArray; a count of 0 gives an empty list.
        /// </summary>
        private List<double> readArray(BinaryReader reader)
        {
            int count = reader.ReadInt32();

            List<double> arr = new List<double>(count);

            for (int i = 0; i < count; i++)
            {
                arr.Add(reader.ReadDouble());
            }
            return arr;
        }

        /// <summary>
        /// Reads MaxCount doubles, so MaxCount has to be read from the stream first.
        /// </summary>
        private double[] readArrayOld(BinaryReader reader)
        {
            double[] arr = new double[MaxCount];
            for (int i = 0; i < MaxCount; i++)
            {
                arr[i] = reader.ReadDouble();
            }

            return arr;
        }
        #endregion


        public void CopyTo(DetPond_RoutingTable target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetPond_RoutingTable source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
