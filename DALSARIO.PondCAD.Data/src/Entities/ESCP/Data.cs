/*
 * Holds a site's erosion and sediment control inputs as three parts (rainfall, soil zone rows,
 * sediment trappings) and totals the Y values SoilDataEngine computes for each phase condition.
 * The parts are created once and are get-only, so loading fills them in place. GetTotalY links
 * them: a trapping picks zones, those zones supply soil rows of the phase, and each row is run
 * with the rainfall data.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Engines.ESCP;
using DALSARIO.PondCAD.Data.Parameters.ESCP;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Data.Entities.ESCP.Legacy;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    public class Data : ObservableObject, IMESSerializable
    {
        public Data() : base()
        {
            FullSiteData = new FullSiteData();
            RaisePropertyChanged("FullSiteData");
            RainfallInfo = new RainfallInfo();
            RaisePropertyChanged("RainfallInfo");
            Trappings = new SedimentTrappings();
            RaisePropertyChanged("Trappings");
        }

        public Dictionary<PhaseCondition, double> TotalY
        {
            // Rebuilt on each read, with one entry per distinct phase condition in the soil rows;
            // a phase with no trapping maps to 0.
            get { return FullSiteData.GetAllPhaseConditions.ToDictionary(phaseCondition => phaseCondition, phaseCondition => GetTotalY(phaseCondition, RainfallInfo)); }
        }

        public double GetTotalY(PhaseCondition phaseCondition, RainfallInfo rainfallInfo)
        {
            // Only the first trapping for the phase is used.
            SedimentTrapping sedimentTrapping = Trappings.Data.FirstOrDefault(st => st.PhaseCondition == phaseCondition);
            if (sedimentTrapping == null)
                return 0.0;

            double y = 0.0;
            foreach (ZoneRowInclude zoneRowIncl in sedimentTrapping.ZoneInclusion)
            {
                if (zoneRowIncl.Include)
                {
                    // Only included rows count. Zone defines no equality of its own, so zones are
                    // matched with ==, and every matching soil zone contributes. Example: an
                    // included zone whose rows for this phase yield 1.5 and 2.0 adds 3.5.
                    foreach (SoilZoneCondition soilZoneCondition in FullSiteData.Data.Where(dt => dt.Zone == zoneRowIncl.Zone))
                    {
                        y += soilZoneCondition.Data.Where(dt => dt.PhaseCondition == phaseCondition).Sum(dt => new SoilDataEngine(dt, soilZoneCondition, rainfallInfo).Y);
                    }
                }
            }
            return y;
        }


        public FullSiteData FullSiteData
        {
            get;
        }

        public RainfallInfo RainfallInfo
        {
            get;
        }

        public SedimentTrappings Trappings
        {
            get;
        }

        public uint Version
        {
            get
            {
                return 2;
            }
        }
        
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(RainfallInfo);
            writer.Write(FullSiteData);
            writer.Write(Trappings);
        }
        
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Version 1 input is three legacy objects, read in this order and mapped onto this
            // instance by Converter.
            if (version == 1)
            {
                // backshift
                SoilLosses soilLoss = new SoilLosses();
                reader.ReadObject(soilLoss);
                SedimenYields sedimenYields = new SedimenYields();
                reader.ReadObject(sedimenYields);
                SedimentTrapping sedimentTrapping = new SedimentTrapping();
                reader.ReadObject(sedimentTrapping);

                Converter converter = new Converter();
                converter.Convert(soilLoss, sedimenYields, sedimentTrapping, this);
            }
            else
            {
                reader.ReadObject(RainfallInfo);
                reader.ReadObject(FullSiteData);
                reader.ReadObject(Trappings);
            }
        }
    }
}
