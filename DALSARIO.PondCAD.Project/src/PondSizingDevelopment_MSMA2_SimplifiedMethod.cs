/*
 * Sizes a pond by the simplified method. calculate looks up per-area rates from tables using the
 * parent's Location, TerrainType and the impervious percentage, and scales them by the parent's
 * CatchmentArea. It then takes inlet, outlet and weir values from a second table. A
 * discharge-method lookup follows, fed by Inlet and the smaller of PSD and PSD2, and it can
 * replace WeirArea with the area of the smaller inlet. All outputs are reset to NaN at the start,
 * so a failed lookup leaves its outputs NaN. Only the five rate outputs are saved.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;
using DALSARIO.PondCAD.Engine.OSD_Simplified;

namespace DALSARIO.PondCAD.Project
{
    public class PondSizingDevelopment_MSMA2_SimplifiedMethod : IMESSerialize, IMESCopy<PondSizingDevelopment_MSMA2_SimplifiedMethod>
    {
        /// <summary>
        /// Read for Location and CatchmentArea on every use, so the results follow the parent's
        /// current values.
        /// </summary>
        private IOSDProject_MSMA2_SimplifiedMethod _parent;
        TerrainSlopeConditionList table = new TerrainSlopeConditionList();
        table5A3RegionItem table5A = new table5A3RegionItem();

        //outputs -- from datatable
        public double ImperviousCatchmentArea { get; set; } = 0.2;
        public double PerviousCatchmentArea { get; set; } = 0.6;
        public double PSD { get; private set; } = double.NaN;
        public double PSD2 { get; private set; } = double.NaN;
        public double SSR { get; private set; } = double.NaN;
        public double SSR2 { get; private set; } = double.NaN;
        public double Inlet { get; private set; } = double.NaN;

        public PondSizingDevelopment_MSMA2_SimplifiedMethod(IOSDProject_MSMA2_SimplifiedMethod parent, double ImpArea, double PervArea)
        {
            _parent = parent;
            PerviousCatchmentArea = PervArea;
            ImperviousCatchmentArea = ImpArea;
        }


        #region public output properties
        public string Region
        {
            get
            {
                if (_parent.Location != "")
                {
                    return RegionInMalaysia.ContainsCity(_parent.Location);
                }
                else
                {
                    return "";
                }

            }
        }


        /// <summary>
        /// For 0.2 impervious area in a 0.8 catchment, this is 0.2 / 0.8 × 100 = 25.00. A zero
        /// catchment area gives an infinite percentage, or NaN when the impervious area is also
        /// zero.
        /// </summary>
        public double ImperviousAreaPercentage => Math.Round((this.ImperviousCatchmentArea / _parent.CatchmentArea) * 100, 2);

        /// <summary>
        /// Terrain Type.
        /// </summary>
        public Terrain TerrainType { get; set; }

        /// <summary>
        /// Inlet diameter.
        /// </summary>
        public double InletDia { get; set; }
        /// <summary>
        /// 2nd Inlet diameter.
        /// </summary>
        public double InletDia2 { get; set; }
        /// <summary>
        /// Outlet diameter.
        /// </summary>
        public double OutletDia { get; set; }
        /// <summary>
        /// 2nd Outlet diameter.
        /// </summary>
        public double OutletDia2 { get; set; }
        /// <summary>
        /// Secondary pond required outlet area.
        /// </summary>
        public double SecondaryRequiredArea
        {
            get
            {
                // The area is π × (diameter / 2000)², so an inlet of 150 gives π × 0.075² ≈
                // 0.0177. With no second inlet, the first is used; otherwise the smaller of the
                // two. When InletDia is NaN, the comparison is false, so InletDia2 is used.
                if (double.IsNaN(this.InletDia2)) return Math.PI * Math.Pow(InletDia / 2000.0, 2.0);

                if (InletDia < InletDia2) return Math.PI * Math.Pow(InletDia / 2000.0, 2.0);
                else return Math.PI * Math.Pow(InletDia2 / 2000.0, 2.0);
            }
        }

        /// <summary>
        /// Weir area.
        /// </summary>
        public double WeirArea { get; set; }

        /// <summary>
        /// Weir area.
        /// </summary>
        public double WeirArea2 { get; set; }
        #endregion

        #region public function       

        public void ResetOutputs()
        {
            this.SSR = double.NaN;
            this.SSR2 = double.NaN;
            this.PSD = double.NaN;
            this.PSD2 = double.NaN;
            this.Inlet = double.NaN;
            this.InletDia = double.NaN;
            this.InletDia2 = double.NaN;
            this.OutletDia = double.NaN;
            this.OutletDia2 = double.NaN;
            this.WeirArea = double.NaN;
            this.WeirArea2 = double.NaN;
        }

        public void calculate()
        {
            // Clears every output first, so values from an earlier run never survive a failed
            // lookup.
            ResetOutputs();

            // Simplified Formula
            this.SSR = table.getSSR(_parent.Location, TerrainType, this.ImperviousAreaPercentage) * this._parent.CatchmentArea;
            this.SSR2 = table.getSSR2(_parent.Location, TerrainType, this.ImperviousAreaPercentage) * this._parent.CatchmentArea;
            this.PSD = table.getPSD(_parent.Location, TerrainType, this.ImperviousAreaPercentage) * this._parent.CatchmentArea;
            this.PSD2 = table.getPSD2(_parent.Location, TerrainType, this.ImperviousAreaPercentage) * this._parent.CatchmentArea;
            // Inlet is scaled by the catchment area and then divided by 1000, unlike the other
            // four outputs.
            this.Inlet = table.getInlet(_parent.Location, TerrainType, this.ImperviousAreaPercentage) * _parent.CatchmentArea / 1000;

            double a, b, c, d;

            table5A.getData(_parent.Location, TerrainType, this.ImperviousAreaPercentage, _parent.CatchmentArea, out a, out b, out c, out d);
            // The second table's values are taken only when all four come back as numbers; a is
            // checked but not stored.
            if (!double.IsNaN(a) && !double.IsNaN(b) && !double.IsNaN(c) && !double.IsNaN(d))
            {
                this.InletDia = b;
                this.OutletDia = c;
                this.WeirArea = d;                
            }
            // Discharge Method
            if (!double.IsNaN(a) && !double.IsNaN(b) && !double.IsNaN(c)
                && !double.IsNaN(d) && !double.IsNaN(this.Inlet))
            {
                // This runs only if the first table lookup and Inlet both succeeded. b, c and d
                // are reused as outputs here. The smaller of PSD and PSD2 is passed after dividing
                // by 1000, so PSD 12 and PSD2 9 give 0.009.
                table5A.getDataDischargeMethod(TerrainType, this.Inlet, (PSD > PSD2 ? PSD2 / 1000.0 : PSD / 1000.0), out b, out c, out d);

                // Diameters from the discharge method are rounded down, so 152.7 becomes 152; a
                // NaN result stays NaN.
                if (!double.IsNaN(b))
                    this.InletDia2 = Math.Floor(b);
                else
                    this.InletDia2 = double.NaN;
                if (!double.IsNaN(c))
                    this.OutletDia2 = Math.Floor(c);
                else
                    this.OutletDia2 = double.NaN;
                // WeirArea2 is copied as returned, NaN included.
                this.WeirArea2 = d;
                if (!double.IsNaN(this.InletDia2))
                {
                    // WeirArea becomes the area of the smaller of the first and second inlets.
                    if (this.InletDia2 > this.InletDia)
                        this.WeirArea = Math.PI * Math.Pow(InletDia / 2000.0, 2.0);
                    else
                        this.WeirArea = Math.PI * Math.Pow(InletDia2 / 2000.0, 2.0);
                }
            }            
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Writes version 2, then PSD, SSR, PSD2, SSR2 and Inlet. Catchment areas, terrain type,
        /// diameters and weir areas are not saved and must be recomputed by calculate.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 2;
            writer.Write(version);
            writer.Write(this.PSD);
            writer.Write(this.SSR);
            writer.Write(this.PSD2);
            writer.Write(this.SSR2);
            writer.Write(this.Inlet);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Version 1 carries only PSD and SSR. An unknown version reads nothing more and leaves
            // all outputs as they were.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    this.PSD = reader.ReadDouble();
                    this.SSR = reader.ReadDouble();
                    break;
                case 2:
                    this.PSD = reader.ReadDouble();
                    this.SSR = reader.ReadDouble();
                    this.PSD2 = reader.ReadDouble();
                    this.SSR2 = reader.ReadDouble();
                    this.Inlet = reader.ReadDouble();
                    break;
                default:
                    break;
            }
        }
  

        #endregion

        #region Copy to/from
        public void CopyTo(PondSizingDevelopment_MSMA2_SimplifiedMethod target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PondSizingDevelopment_MSMA2_SimplifiedMethod source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
