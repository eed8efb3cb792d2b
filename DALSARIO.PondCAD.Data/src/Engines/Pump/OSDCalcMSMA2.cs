/*
 * Looks up four table rates (SSR, SSR2, PSD, PSD2) for the site's location, terrain type and
 * impervious percentage. Calculate scales each rate by the area given at construction and writes
 * the results into the Data object.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.PondCAD.Data.Entities.Pump;
using DALSARIO.PondCAD.Engine.OSD_Simplified;
using System;

namespace DALSARIO.PondCAD.Data.Engines.Pump
{
    public class OSDCalcMSMA2 : ObservableObject, IOSDCalc<OSDCheckingMSMA2>
    {
        public OSDCheckingMSMA2 Data { get; }
        private readonly TerrainSlopeConditionList table;
        private readonly table5A3RegionItem table5A;
        private readonly double _impreviousAreaPercentage;
        private readonly double _area;
        public OSDCalcMSMA2(OSDCheckingMSMA2 data, double imperviousAreaPercentage, double area)
        {
            Data = data;
            _impreviousAreaPercentage = imperviousAreaPercentage;
            _area = area;
            table = new TerrainSlopeConditionList();
            table5A = new table5A3RegionItem();

            RaisePropertyChanged(nameof(Data));
        }

        public Tuple<double, double, double, double> GetTable()
        {
            // With no location, or with an impervious percentage outside 0–100, all four rates are
            // zero, so Calculate writes zeros.
            if (string.IsNullOrEmpty(Data.Location) ||_impreviousAreaPercentage < 0 || _impreviousAreaPercentage > 100)
                return new Tuple<double, double, double, double>(0, 0, 0, 0);

            var r1 = table.getSSR(Data.Location, Data.TerrainType, _impreviousAreaPercentage);
            var r2 = table.getSSR2(Data.Location, Data.TerrainType, _impreviousAreaPercentage);
            var r3 = table.getPSD(Data.Location, Data.TerrainType, _impreviousAreaPercentage);
            var r4 = table.getPSD2(Data.Location, Data.TerrainType, _impreviousAreaPercentage);

            return new Tuple<double, double, double, double>(r1, r2, r3, r4);
        }

        public void Calculate()
        {
            var table = GetTable();
            // Each rate is multiplied by the stored area. Example: a rate of 0.4 and an area of
            // 2.5 give 1.0.
            Data.SSR = table.Item1 * _area;
            Data.SSR2 = table.Item2 * _area;
            Data.PSD = table.Item3 * _area;
            Data.PSD2 = table.Item4 * _area;
        }
    }
}
