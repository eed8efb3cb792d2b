/*
 * Holds the site's soil zone conditions as one observable list and serializes it as a single
 * collection. GetAllPhaseConditions gathers the phase conditions used by soil rows across all
 * zones, without duplicates, and Data keys its totals by that list.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Parameters.ESCP;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    public class FullSiteData : ObservableObject, IMESSerializable
    {
        #region Implementation of IMESSerializable
        public uint Version
        {
            get
            {
                return 1;
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.Data);
        }
        #endregion

        public ObservableCollectionEx<SoilZoneCondition> Data
        {
            get;
        }

        public List<PhaseCondition> GetAllPhaseConditions
        {
            get
            {
                List<PhaseCondition> allPhaseConditions = new List<PhaseCondition>();

                foreach (SoilZoneCondition zoneCondition in Data)
                    allPhaseConditions.AddRange(zoneCondition.Data.Select(dt => dt.PhaseCondition));

                // Distinct relies on PhaseCondition's equality, so equal phase conditions in
                // different zones give one entry. With no zones the list is empty.
                return allPhaseConditions.Distinct().ToList();
            }
        }


        public FullSiteData()
        {
            Data = new ObservableCollectionEx<SoilZoneCondition>();
            RaisePropertyChanged(nameof(Data));

        }

        #region Implementation of IMESSerializable

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads into the existing collection, because Data is get-only.
            reader.ReadListIntoCollection(this.Data);
        }
        #endregion
    }
}
