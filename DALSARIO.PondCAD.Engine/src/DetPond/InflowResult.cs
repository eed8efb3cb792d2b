/*
 * Holds the result of a peak-runoff calculation for one return period. It keeps the rainfall, the
 * concentration time, the time step and the per-step inflow values, and derives a flow rate and
 * totals from them. Inflow divides the summed InflowVolumes by the step length in seconds, and
 * GetEstimatedTotalVolume multiplies that rounded rate back by the same step length. Serialize
 * always writes the version 3 layout. Deserialize reads the leading version number and dispatches
 * to a reader for layout 1, 2 or 3, so the field order in the writer and in each reader must stay
 * in step.
 */
using System;
using System.IO;
using System.Linq;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    /// <summary>
    /// 存放洪峰逕流量計算結果
    /// </summary>
    public class InflowResult : IMESSerialize, IMESCopy<InflowResult>
    {
        /// <summary>
        /// 雨水重現期距(年)
        /// </summary>
        public int Time { get; set; }

        /// <summary>
        /// 集水區平均流達時間Tc(分)
        /// </summary>
        public double Tc { get; set; }

        /// <summary>
        /// 有效雨量(公厘)
        /// </summary>
        public double EffectiveRainfall { get; set; }

        /// <summary>
        /// 有效雨量(公尺)
        /// </summary>
        public double EffectiveRainfallInMeter
        {
            get
            {
                // Delegates the millimetre value to UnitConverter.FromMMToM; the result is
                // computed on each read and is never stored or serialized.
                return UnitConverter.FromMMToM(EffectiveRainfall);
            }
        }

        /// <summary>
        /// v1.3
        /// 集水區平均使用 SubCatchmentArea hold for backward compatibility
        /// </summary>
        [Obsolete]
        public double CatchmentArea { get; set; }

        /// <summary>
        /// 改變時間間距間的入流量(公尺)
        /// </summary>
        public double[] InflowVolumes { get; set; }

        /// <summary>
        /// v1.4
        /// 細分集水區面積
        /// </summary>
        public double[] SubCatchmentArea { get; set; }

        /// <summary>
        /// 估算使用的總入流量
        /// </summary>
        /// <returns></returns>
        public double GetEstimatedTotalVolume()
        {
            // Returns Inflow times the step length, which is the InflowVolumes sum after Inflow's
            // rounding to 8 decimals. For example, volumes {100, 200, 300} with TimeInterval 10
            // give 600 / 600 = 1.0, then 1.0 * 600 = 600. A null array returns 0 without touching
            // Inflow.
            if (InflowVolumes != null)
                return Inflow * TimeIntervalInSecs;

            return 0;
        }

        /// <summary>
        /// 藉由 InflowVolumes 取得總入流量
        /// </summary>
        /// <returns></returns>
        public double GetTotalDepth()
        {
            // Both a null array and an empty array give 0; otherwise the result is the plain LINQ
            // sum of all entries.
            if (InflowVolumes == null || InflowVolumes.Count() == 0)
                return 0;

            return InflowVolumes.Sum();
        }

        /// <summary>
        /// 時間間距
        /// </summary>
        public int TimeInterval { get; set; }

        /// <summary>
        /// 時間間距(秒)
        /// </summary>
        public int TimeIntervalInSecs
        {
            // Treats TimeInterval as minutes, so 10 becomes 600 seconds.
            get { return TimeInterval * 60; }
        }

        /// <summary>
        /// 預估流入該集水區的入流量(立方公尺/每秒)
        /// </summary>
        /// <returns></returns>
        public double Inflow
        {
            get
            {
                // The divisor is an int promoted to double, so a TimeInterval of 0 gives infinity,
                // or NaN when the sum is also 0, rather than an exception.
                return Math.Round(GetTotalDepth() / TimeIntervalInSecs, 8);
            }
        }

        /// <summary>
        /// 儲存物件內容
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(BinaryWriter writer)
        {
            // Layout 3 is: version, Time, Tc, EffectiveRainfall, CatchmentArea, TimeInterval, then
            // each array as a presence flag followed, when present, by its length and its values.
            int VERSION = 3;
            writer.Write(VERSION);
            writer.Write(Time);
            writer.Write(Tc);
            writer.Write(EffectiveRainfall);
            // The obsolete CatchmentArea is still written because every reader layout expects a
            // double at this position.
            writer.Write(CatchmentArea);
            writer.Write(TimeInterval);

            // The flag lets a reader tell a null array apart from an empty one.
            writer.Write(InflowVolumes != null);
            if (InflowVolumes != null)
            {
                writer.Write(InflowVolumes.Length);
                for (int i = 0; i < InflowVolumes.Length; i++)
                {
                    writer.Write(InflowVolumes[i]);
                }
            }

            writer.Write(SubCatchmentArea != null);
            if (SubCatchmentArea != null)
            {
                writer.Write(SubCatchmentArea.Length);
                for (int i = 0; i < SubCatchmentArea.Length; i++)
                {
                    writer.Write(SubCatchmentArea[i]);
                }
            }
        }

        /// <summary>
        /// 讀取物件內容
        /// </summary>
        /// <param name="reader"></param>
        public void Deserialize(BinaryReader reader)
        {
            // An unrecognised version reads nothing further and leaves every property unchanged.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    loadV1(reader);
                    break;
                case 2:
                    loadV2(reader);
                    break;
                case 3:
                    loadV3(reader);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Layout 1 has no Tc and no SubCatchmentArea, so those keep whatever values the object
        /// already held.
        /// </summary>
        private void loadV1(BinaryReader reader)
        {
            Time = reader.ReadInt32();
            EffectiveRainfall = reader.ReadDouble();
            CatchmentArea = reader.ReadDouble();
            TimeInterval = reader.ReadInt32();
            // When the flag is false, InflowVolumes is not assigned, so an existing array survives
            // the load.
            bool notnull = reader.ReadBoolean();
            if (notnull)
            {
                int n = reader.ReadInt32();

                InflowVolumes = new double[n];
                for (int i = 0; i < n; i++)
                {
                    InflowVolumes[i] = reader.ReadDouble();
                }
            }
        }

        /// <summary>
        /// Layout 2 adds Tc after Time but still has no SubCatchmentArea.
        /// </summary>
        private void loadV2(BinaryReader reader)
        {
            Time = reader.ReadInt32();
            Tc = reader.ReadDouble();
            EffectiveRainfall = reader.ReadDouble();
            CatchmentArea = reader.ReadDouble();
            TimeInterval = reader.ReadInt32();
            bool notnull = reader.ReadBoolean();
            if (notnull)
            {
                int n = reader.ReadInt32();

                InflowVolumes = new double[n];
                for (int i = 0; i < n; i++)
                {
                    InflowVolumes[i] = reader.ReadDouble();
                }
            }
        }

        /// <summary>
        /// Layout 3 matches Serialize exactly and adds the SubCatchmentArea block after
        /// InflowVolumes.
        /// </summary>
        private void loadV3(BinaryReader reader)
        {
            Time = reader.ReadInt32();
            Tc = reader.ReadDouble();
            EffectiveRainfall = reader.ReadDouble();
            CatchmentArea = reader.ReadDouble();
            TimeInterval = reader.ReadInt32();
            bool notnull = reader.ReadBoolean();
            if (notnull)
            {
                int n = reader.ReadInt32();

                InflowVolumes = new double[n];
                for (int i = 0; i < n; i++)
                {
                    InflowVolumes[i] = reader.ReadDouble();
                }
            }
            notnull = reader.ReadBoolean();
            if (notnull)
            {
                int n = reader.ReadInt32();

                SubCatchmentArea = new double[n];
                for (int i = 0; i < n; i++)
                {
                    SubCatchmentArea[i] = reader.ReadDouble();
                }
            }
        }

        public void CopyTo(InflowResult target)
        {
            // Delegates to Copy.CopyObject with this instance as the source; CopyFrom runs the
            // same copy in the other direction.
            Copy.CopyObject<InflowResult>(this, target);
        }

        public void CopyFrom(InflowResult source)
        {
            Copy.CopyObject<InflowResult>(source, this);
        }
    }
}
