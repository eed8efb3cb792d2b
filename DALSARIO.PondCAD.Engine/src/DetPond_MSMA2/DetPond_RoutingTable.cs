/*
 * Computes a pond routing table step by step, one list of doubles per column. Create builds the
 * inflow column from rational inflows or from the hydrograph for the chosen duration, interpolated
 * to the time step when needed, copies stage, depth, discharge and storage from the relation lists
 * and derives K from discharge and storage. Its loop then adds averaged inflow to the carried-over
 * value at each step, interpolates outflow and water level against K and carries the remainder
 * forward. PrintOutput writes the columns as tab-separated text, and Serialize and Deserialize use
 * a versioned binary layout with five readable versions.
 */
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public class DetPond_RoutingTable : IMESSerialize, IMESCopy<DetPond_RoutingTable>
    {
        public List<double> Time;
        public List<double> Inflow;
        /// <summary>
        /// Each entry from index 1 is the mean of Inflow at that index and the one before, and a 0
        /// is appended at the end, so it has one more entry than Inflow.
        /// </summary>
        public List<double> InflowCumulated;
        /// <summary>
        /// N[0] is the K value at the initial water level and N[r] is step r's start value minus
        /// its outflow, so N has one more entry than the number of steps run.
        /// </summary>
        public List<double> N;
        /// <summary>
        /// N2[0] is 0 and N2[r] repeats the start value used at step r.
        /// </summary>
        public List<double> N2;
        /// <summary>
        /// P[r - 1] holds the start value of step r: P[0] is the interpolated initial K and later
        /// entries are the previous N plus averaged inflow.
        /// </summary>
        public List<double> P;
        /// <summary>
        /// Outflow[0] is 0 and Outflow[r] is the interpolated discharge of step r, rounded to three
        /// decimals.
        /// </summary>
        public List<double> Outflow;
        /// <summary>
        /// P2[r] is the start value plus InflowCumulated[r] minus the outflow, which equals the
        /// start value the next step computes because InflowCumulated ends in 0.
        /// </summary>
        public List<double> P2;
        /// <summary>
        /// One entry per step with no leading value, so WaterLevel[r - 1] belongs to step r.
        /// </summary>
        public List<double> WaterLevel;
        public List<double> Stage;
        public List<double> Depth;
        public List<double> Discharge;
        public List<double> Storage;
        /// <summary>
        /// One entry per outflow row, adding half the discharge to the storage divided by the time
        /// step in seconds; the loop interpolates the start value against it.
        /// </summary>
        public List<double> K;
        public List<double> DischargeRelationQ;
        //interpolation range
        public List<double> S_range;
        /// <summary>
        /// Together with S_range above, one entry per step: S_range and T_range bound the start
        /// value in K, U_range and V_range hold the matching discharges and W_range and Y_range the
        /// matching stages.
        /// </summary>
        public List<double> T_range;
        public List<double> U_range;
        public List<double> V_range;
        public List<double> W_range;
        public List<double> Y_range;

        //constants
        public double InitialWaterLevel { get; set; }
        public ARIValues ARI { get; private set; }
        /// <summary>
        /// Capacity given to buildArrays and, for version 1 and 2 streams, the shared length of
        /// every stored column, which readArrayOld reads from it.
        /// </summary>
        public int MaxCount { get; private set; }

        /// <summary>
        /// Only sets capacities; every list starts empty and grows as Create adds to it, so lists
        /// can end up longer than MaxCount.
        /// </summary>
        private void buildArrays(int count)
        {
            Time = new List<double>(count);
            Inflow = new List<double>(count);
            InflowCumulated = new List<double>(count);
            N = new List<double>(count);
            N2 = new List<double>(count);
            P = new List<double>(count);
            Outflow = new List<double>(count);
            P2 = new List<double>(count);
            WaterLevel = new List<double>(count);
            Stage = new List<double>(count);
            Depth = new List<double>(count);
            Discharge = new List<double>(count);
            Storage = new List<double>(count);
            K = new List<double>(count);
            DischargeRelationQ = new List<double>(count);
            //interpolaltion range
            S_range = new List<double>(count);
            T_range = new List<double>(count);
            U_range = new List<double>(count);
            V_range = new List<double>(count);
            W_range = new List<double>(count);
            Y_range = new List<double>(count);

            
            MaxCount = count;
        }

        /// <summary>
        /// Table 14 & Table 15
        /// </summary>
        /// <param name="criticalDuration"></param>
        /// <param name="hydroTable"></param>
        /// <param name="storageRelations"></param>
        /// <param name="dischargeRelations"></param>
        /// <param name="outflows"></param>
        /// <param name="RationalMethod"></param>
        /// <param name="timeStep">minute</param>
        public void Create(double criticalDuration, InflowHydrograph hydroTable,
            IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations,
            IList<StorageOutflow> outflows,
            bool RationalMethod,
            int timeStep)
        {
            // The table's ARI is taken from the hydrograph passed in.
            this.ARI = hydroTable.ARI;

            double timestep = timeStep;
            // Used only as list capacity; the row columns below take their lengths from the
            // relation lists themselves.
            int count = Math.Max(dischargeRelations.Count, outflows.Count);
            buildArrays(count);

            Time.Add(0);    //col 1
            int i = 0;
            // Looked up on both inflow paths; the stop test at the end of the loop uses its Count
            // and first time interval either way.
            var inflows = hydroTable[criticalDuration].Value;   //col 2
            Inflow.Add(0);

            // Inflow starts and ends with a 0 on every path, so the first and last averaged values
            // ramp from and to no flow.
            if (RationalMethod)
            {
                Inflow.AddRange(hydroTable.RationalInflows(criticalDuration));
            }
            else
            {
                // When the hydrograph's first interval already equals the step, its totals are
                // used as they are.
                if (inflows.TimeIntervals[0] == timeStep) //same as Excel
                {
                    Inflow.AddRange(inflows.InflowsTotal);
                }
                else //interprolate the missing values (in minute)
                {
                    var count1 = inflows.InflowsTotal.Count();

                    // Otherwise each interval j is split into n = TimeIntervals[j] / timestep
                    // sub-steps with straight-line values: with intervals of 10, a step of 5 and
                    // totals 4 then 8, the first interval adds 2 and 4, ramping up from 0, and the
                    // second adds 6 and 8.
                    for (int j = 0; j < count1; j++)
                    {
                        if (j == 0)
                        {
                            var n = inflows.TimeIntervals[0] / (int)timestep;
                            for (int m = 1; m <= n; m++)
                            {
                                var inflow = (double)m / n * inflows.InflowsTotal[j];

                                Inflow.Add(inflow);
                            }
                        }
                        else
                        {
                            var n = inflows.TimeIntervals[j] / (int)timestep;
                            for (int m = 1; m <= n; m++)
                            {
                                var inflow = (double)m / n * (inflows.InflowsTotal[j] - inflows.InflowsTotal[j - 1]) + inflows.InflowsTotal[j - 1];

                                Inflow.Add(inflow);
                            }
                        }
                    }
                }

            }

            Inflow.Add(0);
            // i is the length of Inflow including both zeros, for example 4 for [0, 2, 4, 0].
            i += Inflow.Count;

            InflowCumulated.Add(0);
            // Averaging neighbouring pairs gives [0, 1, 3, 2] for Inflow [0, 2, 4, 0], and the
            // trailing 0 makes it [0, 1, 3, 2, 0].
            for (int m = 1; m < i; m++) //col 3
            {
                var cumInflow = (Inflow[m] + Inflow[m - 1]) / 2;

                InflowCumulated.Add(cumInflow);
            }
            InflowCumulated.Add(0);

            //constant columns
            for (int m = 0; m < storageRelations.Count; m++)
            {
                // Storage rows and discharge rows are copied in separate loops, so Depth and
                // Storage follow the storage list's length and Stage and Discharge the discharge
                // list's.
                Depth.Add(storageRelations[m].Depth); //col 7
                Storage.Add(storageRelations[m].TotalStorage); //col 9
            }

            //constant columns
            for (int m = 0; m < dischargeRelations.Count; m++)
            {
                Discharge.Add(dischargeRelations[m].TotalDischarge); //col 8
                Stage.Add(dischargeRelations[m].Stage); //col 6
                DischargeRelationQ.Add(dischargeRelations[m].Q);
            }

            for (int m = 0; m < outflows.Count; m++)
            {
                // Each of the first outflows.Count rows is read from both relation lists, so each
                // must have at least that many entries. timeStep is in minutes, hence the 60:
                // discharge 0.4, storage 300 and a 5-minute step give 0.2 + 300 / 300 = 1.2.
                K.Add(dischargeRelations[m].TotalDischarge / 2 + storageRelations[m].TotalStorage / (timeStep * 60)); //col 10
            }

            //Outflow
            Outflow.Add(0); //col 5
            //N2
            N2.Add(0);
            //P2
            P2.Add(0);

            // r counts steps from 1; extend turns on at the first positive outflow and then lets
            // the loop run past the end of InflowCumulated.
            int r = 1;
            bool extend = false;
            while (true)
            {
                if (!extend)
                {
                    // While no outflow has occurred the loop stops once r passes
                    // InflowCumulated.Count, so the last step run has r equal to that count.
                    if (r > InflowCumulated.Count)
                    {
                        break;
                    }
                }
                // Time gets a row for every step that runs, at r times the step in minutes.
                Time.Add(r * timestep); //col 1

                double p_startValue;
                if (r == 1)
                {
                    int iA, iC;
                    // First step: the starting K is interpolated from the initial water level
                    // between the Stage rows at iA and iC.
                    ValuesInBetween.InBetweenIndex(Stage, InitialWaterLevel, out iA, out iC);

                    if (iA >= 0 && iA < K.Count) //col 4
                    {
                        // Example: Stage 10 and 11 with K 0 and 2 and an initial level of 10.5
                        // give deltaK = 2 × 0.5 / 1 = 1, so N[0] = P[0] = 1.
                        double deltaK = (K[iC] - K[iA]) * (InitialWaterLevel - Stage[iA]) / (Stage[iC] - Stage[iA]);

                        N.Add(K[iA] + deltaK);
                        P.Add(K[iA] + deltaK); //init water level
                    }
                    else
                    {
                        // An iA outside K's rows starts the routing from 0.
                        N.Add(0);
                        P.Add(0);
                    }

                    p_startValue = P[0];
                }
                else
                {
                    // Later steps start from the previous remainder N[r - 1] plus the averaged
                    // inflow of that row; once r reaches the end of InflowCumulated no more inflow
                    // is added.
                    p_startValue = N[r - 1] + (r >= InflowCumulated.Count ? 0 : InflowCumulated[r - 1]);
                    P.Add(p_startValue);
                }

                N2.Add(p_startValue);

                double s;
                double t;
                // The outputs are stored crosswise: the second goes to S_range and the first to
                // T_range, and the interpolation below pairs T_range with V and Y and S_range with
                // U and W.
                ValuesInBetween.InBetween(K, p_startValue, out s, out t);  //col 10 //(r - 1) because started from r=1
                S_range.Add(t);
                T_range.Add(s);

                int t_range;
                int s_range;

                // These outputs are likewise taken in reverse order; U and W are read at s_range,
                // V and Y at t_range.
                ValuesInBetween.InBetweenIndex(K, p_startValue, out t_range, out s_range);
                U_range.Add(Discharge[s_range]);
                V_range.Add(Discharge[t_range]);
                W_range.Add(Stage[s_range]);
                Y_range.Add(Stage[t_range]);


                var r1 = r - 1;
                var s_t = S_range[r1] - T_range[r1];
                // divC is how far the start value lies from T_range toward S_range; it is 0 when
                // the two K bounds are equal or reversed and never negative, but has no upper
                // limit. Example: T 1, S 3 and start value 2 give 0.5.
                double divC = s_t <= 0 ? 0 : Math.Max(0, (p_startValue - T_range[r1]) / s_t);
                // The same fraction interpolates discharge from V to U and, in the next statement,
                // water level from Y to W: with V 0.1, U 0.5, Y 10 and W 11 the example gives an
                // outflow of 0.3 and a level of 10.5. Only the outflow is rounded.
                var outedV = Math.Round(V_range[r1] + divC * (U_range[r1] - V_range[r1]), 3);
                Outflow.Add(outedV); //Q (discharge) //col 5 //row must - 1


                //water level (stage)
                WaterLevel.Add(Y_range[r1] + divC * (W_range[r1] - Y_range[r1])); //col 6 //row must - 1


                //not in the table
                N.Add(p_startValue - Outflow[r]); //col 3


                // Past the end of InflowCumulated no inflow term is added, mirroring the
                // start-value rule above.
                if (r >= InflowCumulated.Count)
                {
                    P2.Add(p_startValue - Outflow[r]); //col 3
                }
                else
                {
                    P2.Add(InflowCumulated[r] + p_startValue - Outflow[r]); //col 3
                }

                // extend is set once and never reset during the run.
                if (!extend && outedV > 0)
                {
                    extend = true;
                }

                // After outflow has started, the run ends at the first step whose outflow is 0 or
                // less and whose time exceeds the hydrograph length, its count times its first
                // interval; for 6 intervals of 10 minutes and a 5-minute step that needs r of at
                // least 13.
                if (extend && outedV <= 0 && inflows.Count * inflows.TimeIntervals[0] < (r) * timestep)
                {
                    break;
                }

                r++;
            }
        }

        /// <summary>
        /// Writes one line per K row, so only as many time steps are printed as there are relation
        /// rows, followed by every interpolation-range row.
        /// </summary>
        public void PrintOutput(StreamWriter f)
        {
            // Any exception while writing is caught and dropped, so the stream may be left holding
            // part of the table.
            try
            {
                f.WriteLine("Route table: " + ARI.ToString());
                f.WriteLine();
                for (int i = 0; i < K.Count; i++)
                {
                    // Columns shorter than K print as 0 through Get; the N format adds the current
                    // culture's group separators.
                    f.WriteLine("{0}\t{1:N3}\t{2:N4}\t{3:N3}\t{4:N3}\t{5:N3}\t{6:N3}\t{7:N3}\t{8:N3}\t{9:N3}\t{10:N3}\t{11:N3}",
                        Get(Time, i), //1
                        Get(Inflow, i), //2
                        Get(InflowCumulated, i), //3
                        Get(N, i), //4
                        Get(P, i), //5
                        Get(Outflow, i), //6
                        Get(WaterLevel, i), //7
                        Get(Stage, i), //8
                        Get(Depth, i), //9
                        Get(Discharge, i), //10
                        Get(Storage, i), //11
                        Get(K, i)); //12

                }

                f.WriteLine();
                f.WriteLine("Interpolation range:");
                for (int i = 0; i < S_range.Count; i++)
                {
                    f.WriteLine("{0:N3}\t{1:N3}\t{2:N3}\t{3:N3}\t{4:N3}\t{5:N3}",
                        S_range[i],
                        T_range[i],
                        U_range[i],
                        V_range[i],
                        W_range[i],
                        Y_range[i]);
                }
                f.WriteLine();
            }
            catch { }
        }

        /// <summary>
        /// Returns default(T), which is 0 for doubles, for an index past the end.
        /// </summary>
        private T Get<T>(IList<T> source, int index)
        {
            if (index >= source.Count)
                return default(T);
            else
                return source[index];
        }


        #region Serialization & Copy Operations

        public void Serialize(BinaryWriter writer)
        {
            // Version 5 layout: ARI as an enum name, the initial water level, then each column as
            // a count followed by its values, in the order case 5 of Deserialize reads them.
            // MaxCount is not written.
            int version = 5;
            writer.Write(version);

            writer.Write(ARI.ToString());
            writer.Write(InitialWaterLevel);
            writeArray(writer, Time);
            writeArray(writer, Inflow);
            writeArray(writer, InflowCumulated);
            writeArray(writer, N);
            writeArray(writer, P);
            writeArray(writer, Outflow);
            writeArray(writer, WaterLevel);
            writeArray(writer, Stage);
            writeArray(writer, Depth);
            writeArray(writer, Discharge);
            writeArray(writer, Storage);
            writeArray(writer, K);
            writeArray(writer, S_range);
            writeArray(writer, T_range);
            writeArray(writer, U_range);
            writeArray(writer, V_range);
            writeArray(writer, W_range);
            writeArray(writer, Y_range);

            // Written after the range columns and before N2 and P2, the order in which cases 4 and
            // 5 read them.
            writeArray(writer, DischargeRelationQ);


            writeArray(writer, N2);
            writeArray(writer, P2);

        }

        /// <summary>
        /// Writes the count first so readArray knows how many doubles follow.
        /// </summary>
        private void writeArray(BinaryWriter writer, List<double> arr)
        {
            writer.Write(arr.Count);
            for (int i = 0; i < arr.Count; ++i)
            {
                writer.Write(arr[i]);
            }
        }

        private void writeArrayOld(BinaryWriter writer, double[] arr)
        {
            for (int i = 0; i < arr.Length; ++i)
            {
                writer.Write(arr[i]);
            }
        }


        public void Deserialize(BinaryReader reader)
        {
            // Versions 1 and 2 store one shared length before fixed-size columns; versions 3 to 5
            // store a count before each column. An unknown version reads only the version int.
            int version = reader.ReadInt32();
            int c = 0;

            switch (version)
            {
                case 1: //pondcad old version
                    this.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
                    // MaxCount must be set before the readArrayOld calls, which read exactly
                    // MaxCount doubles per column; a length of 0 ends reading with every column
                    // unchanged.
                    c = reader.ReadInt32();
                    this.MaxCount = c;
                    if (c == 0)
                        return;

                    this.Time = readArrayOld(reader).ToList();
                    this.Inflow = readArrayOld(reader).ToList();
                    this.InflowCumulated = readArrayOld(reader).ToList();
                    this.N = readArrayOld(reader).ToList();
                    this.P = readArrayOld(reader).ToList();
                    this.Outflow = readArrayOld(reader).ToList();
                    this.WaterLevel = readArrayOld(reader).ToList();
                    this.Stage = readArrayOld(reader).ToList();
                    this.Depth = readArrayOld(reader).ToList();
                    this.Discharge = readArrayOld(reader).ToList();
                    this.Storage = readArrayOld(reader).ToList();
                    this.K = readArrayOld(reader).ToList();
                    this.S_range = readArrayOld(reader).ToList();
                    this.T_range = readArrayOld(reader).ToList();
                    this.U_range = readArrayOld(reader).ToList();
                    this.V_range = readArrayOld(reader).ToList();
                    this.W_range = readArrayOld(reader).ToList();
                    this.Y_range = readArrayOld(reader).ToList();

                    this.buildArrays(0);

                    break;

                case 2: //pondcad old version + initial water level
                    this.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
                    // Version 2 adds the initial water level between ARI and the shared length.
                    this.InitialWaterLevel = reader.ReadDouble();
                    c = reader.ReadInt32();
                    this.MaxCount = c;
                    if (c == 0)
                        return;

                    this.Time = readArrayOld(reader).ToList();
                    this.Inflow = readArrayOld(reader).ToList();
                    this.InflowCumulated = readArrayOld(reader).ToList();
                    this.N = readArrayOld(reader).ToList();
                    this.P = readArrayOld(reader).ToList();
                    this.Outflow = readArrayOld(reader).ToList();
                    this.WaterLevel = readArrayOld(reader).ToList();
                    this.Stage = readArrayOld(reader).ToList();
                    this.Depth = readArrayOld(reader).ToList();
                    this.Discharge = readArrayOld(reader).ToList();
                    this.Storage = readArrayOld(reader).ToList();
                    this.K = readArrayOld(reader).ToList();
                    this.S_range = readArrayOld(reader).ToList();
                    this.T_range = readArrayOld(reader).ToList();
                    this.U_range = readArrayOld(reader).ToList();
                    this.V_range = readArrayOld(reader).ToList();
                    this.W_range = readArrayOld(reader).ToList();
                    this.Y_range = readArrayOld(reader).ToList();


                    this.buildArrays(0);

                    break;

                case 3:
                    // Columns absent from this layout, DischargeRelationQ, N2 and P2, are not
                    // assigned and keep their current values.
                    this.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
                    this.InitialWaterLevel = reader.ReadDouble();
                    this.Time = readArray(reader);
                    this.Inflow = readArray(reader);
                    this.InflowCumulated = readArray(reader);
                    this.N = readArray(reader);
                    this.P = readArray(reader);
                    this.Outflow = readArray(reader);
                    this.WaterLevel = readArray(reader);
                    this.Stage = readArray(reader);
                    this.Depth = readArray(reader);
                    this.Discharge = readArray(reader);
                    this.Storage = readArray(reader);
                    this.K = readArray(reader);
                    this.S_range = readArray(reader);
                    this.T_range = readArray(reader);
                    this.U_range = readArray(reader);
                    this.V_range = readArray(reader);
                    this.W_range = readArray(reader);
                    this.Y_range = readArray(reader);


                    break;

                // Adds DischargeRelationQ after the range columns; N2 and P2 keep their current
                // values.
                case 4:
                    this.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
                    this.InitialWaterLevel = reader.ReadDouble();
                    this.Time = readArray(reader);
                    this.Inflow = readArray(reader);
                    this.InflowCumulated = readArray(reader);
                    this.N = readArray(reader);
                    this.P = readArray(reader);
                    this.Outflow = readArray(reader);
                    this.WaterLevel = readArray(reader);
                    this.Stage = readArray(reader);
                    this.Depth = readArray(reader);
                    this.Discharge = readArray(reader);
                    this.Storage = readArray(reader);
                    this.K = readArray(reader);
                    this.S_range = readArray(reader);
                    this.T_range = readArray(reader);
                    this.U_range = readArray(reader);
                    this.V_range = readArray(reader);
                    this.W_range = readArray(reader);
                    this.Y_range = readArray(reader);

                    this.DischargeRelationQ = readArray(reader);

                    break;


                // Reads everything Serialize writes, in the same order.
                case 5:
                    this.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), reader.ReadString());
                    this.InitialWaterLevel = reader.ReadDouble();
                    this.Time = readArray(reader);
                    this.Inflow = readArray(reader);
                    this.InflowCumulated = readArray(reader);
                    this.N = readArray(reader);
                    this.P = readArray(reader);
                    this.Outflow = readArray(reader);
                    this.WaterLevel = readArray(reader);
                    this.Stage = readArray(reader);
                    this.Depth = readArray(reader);
                    this.Discharge = readArray(reader);
                    this.Storage = readArray(reader);
                    this.K = readArray(reader);
                    this.S_range = readArray(reader);
                    this.T_range = readArray(reader);
                    this.U_range = readArray(reader);
                    this.V_range = readArray(reader);
                    this.W_range = readArray(reader);
                    this.Y_range = readArray(reader);

                    this.DischargeRelationQ = readArray(reader);


                    this.N2 = readArray(reader);
                    this.P2 = readArray(reader);

                    break;



            }
        }

        /// <summary>
        /// Reads a count and then that many doubles, the inverse of writeArray.
        /// </summary>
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

        /// <summary>
        /// Reads a fixed MaxCount doubles with no stored count, the way versions 1 and 2 lay out
        /// their columns.
        /// </summary>
        private double[] readArrayOld(BinaryReader reader)
        {
            double[] arr = new double[MaxCount];
            for (int i = 0; i < MaxCount; ++i)
            {
                arr[i] = reader.ReadDouble();
            }
            return arr;
        }

        #endregion

        #region Copy Operations

        /// <summary>
        /// Both copies go through Copy.CopyObject with the source first and the target second.
        /// </summary>
        public void CopyTo(DetPond_RoutingTable target)
        {
            Copy.CopyObject<DetPond_RoutingTable>(this, target);
        }

        public void CopyFrom(DetPond_RoutingTable source)
        {
            Copy.CopyObject<DetPond_RoutingTable>(source, this);
        }

        #endregion
    }
}
