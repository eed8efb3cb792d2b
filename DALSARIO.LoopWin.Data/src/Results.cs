/*
 * Bundles the average, peak and fire flow analyses with lowest residue pressures keyed by string.
 * Serialize writes peak, fire, the pressure map and then average flow, and Deserialize reads them
 * in the same order. Reading stops after fire flow for version 1 and after the map for version 2,
 * which leaves the later values null.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Data
{
    public class Results : IMESSerializable
    {
        public AnalysisResult PeakFlow { get; private set; }
        public AnalysisResult FireFlow { get; private set; }
        public AnalysisResult AverageFlow { get; private set; }
        public IDictionary<string,double> LowestResiduePressure { get; private set; }

        private Results()
        {
        }

        public Results(AnalysisResult averageFlow, AnalysisResult peak, AnalysisResult fire, KeyValuePair<string, double>[] lowestResiduePressure)
        {
            this.AverageFlow = averageFlow;
            this.PeakFlow = peak;
            this.FireFlow = fire;
            // A null array leaves LowestResiduePressure null, and a repeated key makes
            // ToDictionary throw.
            this.LowestResiduePressure = lowestResiduePressure?.ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        #region IMESSerializable Members

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(PeakFlow);
            writer.Write(FireFlow);
            writer.Write(LowestResiduePressure);
            // AverageFlow is written last because only version 3 streams hold it.
            writer.Write(AverageFlow);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.PeakFlow = reader.ReadObject<AnalysisResult>();
            this.FireFlow = reader.ReadObject<AnalysisResult>();
            if (version == 1) return;
            this.LowestResiduePressure = reader.ReadDictionary<string, double>();
            if (version == 2) return;
            this.AverageFlow = reader.ReadObject<AnalysisResult>();
        }

        #endregion
    }
}
