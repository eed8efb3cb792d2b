/*
 * Holds one inflow hydrograph result: a rainfall input, a time step in minutes and an array of
 * per-step inflow values. From these it derives a summed depth, a rounded per-second inflow rate
 * and an estimated total volume. GetTotalDepth feeds Inflow, which in turn feeds
 * GetEstimatedTotalVolume, so all three depend on InflowVolumes and TimeInterval being set
 * together. The object is persisted with a versioned binary layout: Serialize always writes
 * version 3, while Deserialize can still read versions 1 and 2. Copying is delegated to
 * Copy.CopyObject.
 */
using System;
using System.IO;
using System.Linq;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    /// <summary>
    /// Store the inflow for the Hydrograph  
    /// </summary>
    public class InflowResult : IMESSerialize, IMESCopy<InflowResult>
    {
        /// <summary>
        /// The Hr from the inflow hr vs vol table
        /// </summary>
        public int Time { get; set; }

        public double Tc { get; set; }


        /// <summary>
        /// mm
        /// </summary>
        public double EffectiveRainfall { get; set; }

        /// <summary>
        /// Derived from the millimetre value on each read, so it is never stored or serialized.
        /// </summary>
        public double EffectiveRainfallInMeter => UnitConverter.FromMMToM(EffectiveRainfall);

        [Obsolete]
        public double CatchmentArea { get; set; }


        /// <summary>
        /// Per-time-step values; GetTotalDepth sums them, and a null or empty array counts as zero
        /// in every derived value below.
        /// </summary>
        public double[] InflowVolumes { get; set; }


        /// <summary>
        /// Only version 3 streams carry this array, so after loading a version 1 or 2 stream it
        /// keeps whatever value it had before Deserialize.
        /// </summary>
        public double[] SubCatchmentArea { get; set; }

        /// <summary>
        /// Estimated values only base on rational method
        /// </summary>
        public double GetEstimatedTotalVolume()
        {
            // Inflow is the rounded total divided by the step length in seconds, so multiplying
            // back recovers about the summed InflowVolumes. For example, a total of 0.6 with
            // TimeInterval 5 gives 0.6 / 300 = 0.002, and 0.002 × 300 = 0.6; only the 8-decimal
            // rounding can make the two differ.
            if (InflowVolumes != null)
            {
                return Inflow * TimeIntervalInSecs;
            }
            return 0;
        }

        /// <summary>
        /// In meter
        /// </summary>
        public double GetTotalDepth()
        {
            if (InflowVolumes == null || InflowVolumes.Count() == 0)
                return 0.0;
            return InflowVolumes.Sum();
        }

        public int TimeInterval { get; set; }

        /// <summary>
        /// TimeInterval is held in minutes; for example, 5 becomes 300 seconds.
        /// </summary>
        public int TimeIntervalInSecs => TimeInterval * 60;

        /// <summary>
        /// The numerator is a double, so a TimeInterval of zero yields infinity or NaN here rather
        /// than an exception.
        /// </summary>
        public double Inflow => Math.Round(GetTotalDepth() / TimeIntervalInSecs, 8);

        #region IMESSerialize Members

        public void Serialize(BinaryWriter writer)
        {
            // When the layout changes, raise this and add a matching loadVn; the write order below
            // must mirror loadV3 exactly.
            const int version = 3;
            writer.Write(version);

            writer.Write(Time);
            writer.Write(Tc);
            writer.Write(EffectiveRainfall);
            // Still written although marked obsolete, so that the byte layout stays the one every
            // load routine expects.
            writer.Write(CatchmentArea);
            writer.Write(TimeInterval);
            // A presence flag comes before each array, so a null array round-trips as null,
            // distinct from an empty array.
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

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // For any version other than 1 to 3, only the version number is consumed; no property
            // is assigned and no exception is raised.
            switch (version)
            {
                case 1:
                    {
                        loadV1(reader);
                        break;
                    }
                case 2:
                    {
                        loadV2(reader);
                        break;
                    }
                case 3:
                    {
                        loadV3(reader);
                        break;
                    }
            }
        }

        /// <summary>
        /// Version 1 has no Tc field and no sub-catchment array, so Tc and SubCatchmentArea keep
        /// their prior values.
        /// </summary>
        private void loadV1(BinaryReader reader)
        {
            Time = reader.ReadInt32();

            EffectiveRainfall = reader.ReadDouble();

            CatchmentArea = reader.ReadDouble();

            TimeInterval = reader.ReadInt32();

            if (reader.ReadBoolean())
            {
                var length = reader.ReadInt32();
                InflowVolumes = new double[length];
                for (int i = 0; i < length; i++)
                {
                    InflowVolumes[i] = reader.ReadDouble();
                }
            }
        }

        /// <summary>
        /// Same layout as version 1 with Tc inserted after Time; SubCatchmentArea is still absent.
        /// </summary>
        private void loadV2(BinaryReader reader)
        {
            Time = reader.ReadInt32();

            Tc = reader.ReadDouble();

            EffectiveRainfall = reader.ReadDouble();

            CatchmentArea = reader.ReadDouble();

            TimeInterval = reader.ReadInt32();

            if (reader.ReadBoolean())
            {
                var length = reader.ReadInt32();
                InflowVolumes = new double[length];
                for (int i = 0; i < length; i++)
                {
                    InflowVolumes[i] = reader.ReadDouble();
                }
            }
        }


        private void loadV3(BinaryReader reader)
        {
            Time = reader.ReadInt32();

            Tc = reader.ReadDouble();

            EffectiveRainfall = reader.ReadDouble();

            CatchmentArea = reader.ReadDouble();

            TimeInterval = reader.ReadInt32();

            // When the flag is false, the existing array is left as it is rather than set to null.
            if (reader.ReadBoolean())
            {
                var length = reader.ReadInt32();
                InflowVolumes = new double[length];
                for (int i = 0; i < length; i++)
                {
                    InflowVolumes[i] = reader.ReadDouble();
                }
            }

            if (reader.ReadBoolean())
            {
                var length = reader.ReadInt32();
                SubCatchmentArea = new double[length];
                for (int i = 0; i < length; i++)
                {
                    SubCatchmentArea[i] = reader.ReadDouble();
                }
            }
        }


        #endregion

        #region IMESCopy Members

        public void CopyTo(InflowResult target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(InflowResult source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
