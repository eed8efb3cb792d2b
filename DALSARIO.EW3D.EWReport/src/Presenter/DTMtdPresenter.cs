/*
 * Computes earthworks quantities and writes them into two Syncfusion grids: a summary sheet of
 * tagged values and a detail sheet with one row per platform name. Both sheets are the DataTables
 * behind the grids, so the grids must be bound before any method runs. Init or UpdateHeader fills
 * the summary header first, and the later formulas read the swell and shrink factors from it.
 * Populate reports an as-built survey. GenPlatform groups platforms and sub-platforms by boundary
 * zone, writes platform, zone and total rows, and then derives the summary quantities from the
 * detail sheet's total row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.OutputBase;
using Syncfusion.WinForms.DataGrid;
using DALSARIO.Geometry;
using DALSARIO.EW3D.Data;
using DALSARIO.Parameters.EW3D;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.Parameters;
using DALSARIO.EW3D.EWData;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    /// <summary>
    /// Holds no results of its own; every computed quantity lives in the two grids' DataTables, and
    /// the detail writes share the rowIndex offset.
    /// </summary>
    class DTMtdPresenter
    {
        const string N2 = "0.00";

        SfDataGrid DTSpread_sf;
        SfDataGrid DTSpread_sf2;
        bool surveyPointToPoint;
        public DALSARIO.Parameters.EW3D.OglArea OglArea { get; set; }
        public bool PossibleInaccurateAutoBalancingQuantity { get; set; }

        public DTMtdPresenter(Syncfusion.WinForms.DataGrid.SfDataGrid dtSpread_sf, Syncfusion.WinForms.DataGrid.SfDataGrid dtSpread_sf2)
        {
            this.DTSpread_sf = dtSpread_sf;
            this.DTSpread_sf2 = dtSpread_sf2;
            // By default, topsoil stripping is measured over each whole boundary polygon instead
            // of only under the platform footprints inside it.
            OglArea = OglArea.PlatformArea;
        }

        /// <summary>
        /// The cast requires the first grid's DataSource to be a DataTable; any other source throws
        /// InvalidCastException.
        /// </summary>
        DataTable SummarySheet_sf => (DataTable)DTSpread_sf.DataSource;

        DataTable DetailSheet_sf => (DataTable)DTSpread_sf2.DataSource;

        /// <summary>
        /// Writes the header rows, including the swell and shrink factors that Populate and
        /// GenPlatform read back later.
        /// </summary>
        public void Init(ParaReport paraReport, IParaGeneral paraGeneral, BankFactor bankFactor)
        {
            PresenterBase.HeaderSf(
                SummarySheet_sf, paraReport,
                paraGeneral, bankFactor);
        }

        public void UpdateHeader(ParaReport report, ParaGeneral general, BankFactor bankFactor)
        {
            PresenterBase.HeaderSf(SummarySheet_sf, report, general, bankFactor);
        }

        /// <summary>
        /// Platforms with the same Name fall into one group, so later they share a single detail
        /// row whose values are sums over the group.
        /// </summary>
        internal Dictionary<string, IEnumerable<KeyValuePair<Platform, CondensedMeshWithPlatForm>>> GroupResult(IEnumerable<KeyValuePair<EWData.Platform, CondensedMeshWithPlatForm>> platformList)
        {
            return platformList
                .GroupBy((keyValuePair) => keyValuePair.Key.Name)
                .Select(g => new { platformName = g.Key, platformGList = g.Select(pt => pt) })
                .ToDictionary(pt => pt.platformName, pt => pt.platformGList);
        }

        /// <summary>
        /// Rebuilds the zone groups from GroupPlatformByZone as platform-to-mesh dictionaries keyed
        /// by zone number. GenPlatform treats a key of -1 as "not in boundary" and any other key as
        /// an index into the boundaries in the order passed here. A platform from the grouping that
        /// is missing from platformList throws KeyNotFoundException, and a duplicate within one
        /// zone throws on Add.
        /// </summary>
        public Dictionary<int, Dictionary<T, CondensedMeshWithPlatForm>> GroupByZone<T>(Dictionary<T, CondensedMeshWithPlatForm> platformList, List<PolygonD> boundaries) where T : IPlatform
        {
            var groupResult = new EWEngine.Calc.GroupPlatformByZone<T>(platformList.Select(p => p.Key).ToList(), boundaries).ComputeGroup();

            Dictionary<int, Dictionary<T, CondensedMeshWithPlatForm>> result = new Dictionary<int, Dictionary<T, CondensedMeshWithPlatForm>>();

            foreach (var b_platformList in groupResult)
            {
                var bPlatform = b_platformList.Key;
                Dictionary<T, CondensedMeshWithPlatForm> platformZone = new Dictionary<T, CondensedMeshWithPlatForm>();
                foreach (var zoneplatform in b_platformList.Value)
                {
                    var item = platformList[zoneplatform];
                    platformZone.Add(zoneplatform, item);
                }
                result.Add(bPlatform, platformZone);
            }
            return result;
        }

        /// <summary>
        /// Joins the boundaries' marks and depths with '/' separators. For marks A and B with
        /// depths 150 and 200 the result is "boundary A:150/boundary B:200". An empty list gives an
        /// empty string.
        /// </summary>
        static string WriteTopSoil(List<Boundary> boundaries)
        {
            string result = "";

            for (int i = 0; i < boundaries.Count; i++)
            {
                result += ("boundary " + boundaries[i].Mark + ":" + boundaries[i].TopsoilDepth.ToString());
                if (i != boundaries.Count - 1)
                {
                    result += "/";
                }
            }
            return result;
        }

        /// <summary>
        /// Splits the survey's polyhedron volumes by sign into cut and fill, then derives swell,
        /// compaction and balance figures from them. The bounded option also adds topsoil figures.
        /// The header must already hold doubles under SwellFactor_Tag and ShrinkFactor_Tag, because
        /// they are cast directly.
        /// </summary>
        public void Populate(DALSARIO.EW3D.EWEngine.Calc.AsBuilt asBuiltSurvey,
            Dictionary<PolygonD, Boundary> boundaries,
            List<Point3D> surveyPoints)
        {
            var option = asBuiltSurvey.ComputeOptions;
            double cut = 0, fill = 0;
            foreach (var polyHedron in asBuiltSurvey.Volume.Total.PolyHedrons)
            {
                double vol = polyHedron.Volume();
                // A negative signed volume counts as cut, so cut accumulates as a negative total
                // and is made positive with Math.Abs when written.
                if (vol < 0)
                {
                    cut += vol;
                }
                else
                {
                    fill += vol;
                }
            }
            var fillA = new List<string>
            { "SoilDepth", "SoilVolume", "BoundaryArea", "ZoneArea" };

            // Dividing by 1e9 gives the m^3 units named in the sheet's column headers.
            SummarySheet_sf.SetCellValue("Value", "BankCut_Tag", Math.Abs(cut / 1e9));
            SummarySheet_sf.SetCellValue("Value", "BankFill_Tag", fill / 1e9);
            // Expanded cut is swell factor times bank cut. For example, a factor of 1.25 and 80
            // m^3 of cut give 100 m^3.
            SummarySheet_sf.SetCellValue("Value", "ExpandedCut_Tag",
                (double)SummarySheet_sf.GetCellValue("Value", "SwellFactor_Tag") * (double)SummarySheet_sf.GetCellValue("Value", "BankCut_Tag"));
            // Compacted fill is bank fill divided by the shrink factor. Export/import is expanded
            // cut minus compacted fill, so a positive result means surplus cut.
            SummarySheet_sf.SetCellValue("Value", "CompactFill_Tag", (double)SummarySheet_sf.GetCellValue("Value", "BankFill_Tag")
                / (double)SummarySheet_sf.GetCellValue("Value", "ShrinkFactor_Tag"));
            SummarySheet_sf.SetCellValue("Value", "ExportImport_Tag",
                (double)SummarySheet_sf.GetCellValue("Value", "ExpandedCut_Tag") - (double)SummarySheet_sf.GetCellValue("Value", "CompactFill_Tag"));

            if (option.HasFlag(AsBuilt.Options.Bounded))
            {
                var topSoilVolClass = new TopSoilVolClass(surveyPoints,
                    boundaries.Keys.Select(bound => bound).ToList(),
                    boundaries.Values.Select(bound => bound.TopsoilDepth).ToList()
                    );
                topSoilVolClass.Compute();
                // Areas are divided by 1e6 to give the m^2 units used in the sheet.
                SummarySheet_sf.SetCellValue("Value", "BoundaryArea_Tag", topSoilVolClass.Area.Values.Sum() / 1e6);
                SummarySheet_sf.SetCellValue("Value", "SoilDepth_Tag", WriteTopSoil(boundaries.Values.ToList()));
                SummarySheet_sf.SetCellValue("Value", "SoilVolume_Tag", topSoilVolClass.Vol.Sum(p => p.Value) / 1e9);

                fillA.Remove("BoundaryArea");
                fillA.Remove("SoilDepth");
                fillA.Remove("SoilVolume");

                // rowIndex is only ever assigned zero, so this writes the Total row at detail row
                // 1; the detail table must already hold at least two rows.
                int i = 0;
                rowIndex = 0;
                i++;
                DetailSheet_sf.Rows[rowIndex + i]["Area Name"] = "Total";
                DetailSheet_sf.Rows[rowIndex + i]["Bank Cut\n (m^3)"] = Math.Abs(cut) / 1e9;
                DetailSheet_sf.Rows[rowIndex + i]["Bank Fill\n (m^3)"] = fill / 1e9;
                DetailSheet_sf.Rows[rowIndex + i]["Topsoil stripping\n vol (m^3)"] = SummarySheet_sf.GetCellValue("Value", "SoilVolume_Tag");
            }
        }

        /// <summary>
        /// Populates the Results spreadsheet component with the platform data.
        /// </summary>
        /// <param name="platformList">The platforms with their condensed meshes.</param>
        /// <param name="subPlatformList">The sub platforms with their condensed meshes.</param>
        /// <param name="boundaries">The boundaries with their boundary data.</param>
        /// <param name="surveyorPoints">The survey points.</param>
        public void GenPlatform(
            Dictionary<Platform, CondensedMeshWithPlatForm> platformList,
            Dictionary<ISubPlatform, CondensedMeshWithPlatForm> subPlatformList,
            Dictionary<PolygonD, Boundary> boundaries,
            List<Point3D> surveyorPoints)
        {
            // The depth list follows the boundaries dictionary's order, which is also the order of
            // the zone indices and of TopSoilVolClass results, so all three line up by position.
            List<double> topSoilDepth = boundaries.Values.Select(b => b.TopsoilDepth).ToList();
            var meshGrouping = GroupByZone(platformList, boundaries.Keys.ToList());
            var meshGroupingSub = this.GroupByZone(subPlatformList, boundaries.Keys.ToList());
            TopSoilVolClass topSoilVolClass;
            // In PlatformArea mode, topsoil is taken over each full boundary polygon. Otherwise it
            // is taken only over the platform and sub-platform footprints grouped into each
            // boundary.
            if (OglArea == OglArea.PlatformArea)
            {
                topSoilVolClass = new TopSoilVolClass(surveyorPoints,
                    boundaries.Keys.Select(bound => bound).ToList(),
                    topSoilDepth);
            }
            else
            {
                // Starts with an empty footprint list for every boundary, in boundary order, so
                // boundaries without platforms still produce a zero entry and keep the indices
                // aligned.
                var bPlatformProj = boundaries.Select(p => p.Key).ToDictionary(k => k, v => new List<PolygonD>());

                foreach (var bPlatform in meshGrouping)
                {
                    if (bPlatform.Key == -1)
                    {
                        continue;
                    }
                    // The zone number is a position in the boundaries dictionary, matching the
                    // order of the key list given to GroupByZone.
                    PolygonD bb = boundaries.ElementAt(bPlatform.Key).Key;
                    var viewPlatformBound = bPlatform.Value.Keys.Select(p =>
                     {
                         // Each footprint is the platform's outline flattened to 2D, with repeated
                         // vertices dropped and the winding set to counter-clockwise before the
                         // union in TopSoilVolClass.
                         var platform2D = new PolygonD(p.PtList.ConvertTo2D().Distinct().ToList());

                         if (platform2D.Direction == PolyDirection.Clockwise)
                         {
                             platform2D = platform2D.ReturnCounterClockWise();
                         }
                         return platform2D;
                     });

                    bPlatformProj[bb].AddRange(viewPlatformBound);
                }

                foreach (var step in meshGroupingSub)
                {
                    if (step.Key == -1)
                    {
                        continue;
                    }
                    var swW = boundaries.ElementAt(step.Key).Key;
                    var sp = step.Value.Keys.Select(p =>
                      {
                          var platform2D = new PolygonD(p.PtList.ConvertTo2D().Distinct().ToList());
                          if (platform2D.Direction == PolyDirection.Clockwise)
                          {
                              platform2D = platform2D.ReturnCounterClockWise();
                          }
                          return platform2D;
                      });
                    bPlatformProj[swW].AddRange(sp);
                }

                // The list keeps the dictionary's boundary order, so entry i pairs with
                // topSoilDepth[i].
                var viewPlatforms = bPlatformProj
                    .Select(p => new Tuple<PolygonD, List<PolygonD>>(p.Key, p.Value)).ToList();
                topSoilVolClass = new TopSoilVolClass(surveyorPoints, viewPlatforms, topSoilDepth);
            }
            
            // Vol and Area stay null until Compute runs, so it must come before any read of them.
            topSoilVolClass.Compute();

            int relativeRow = 0;

            // Reserves one row per platform and sub-platform plus 50 spare rows. The rows left
            // empty are removed at the end of the method.
            int rowCount = meshGrouping.Sum((bPlatform) => bPlatform.Value.Values.Count) +
                meshGroupingSub.Sum((bPlatform) => bPlatform.Value.Values.Count) + 50; // 50 for empty
            for (int i = 0; i < rowCount; i++)
            {
                DetailSheet_sf.Rows.Add();
            }

            string topSoil = "";
            // Each zone takes one row per platform-name group, followed by one row for its topsoil
            // and auto-slope values. For two groups starting at relativeRow 0, the platforms land
            // in rows 1 and 2, the zone row is row 3, and the next zone starts at row 4.
            foreach (var b_platformList in meshGrouping)
            {
                string bName = "";
                if (b_platformList.Value.Count != 0)
                {
                    bName = (b_platformList.Key == -1) ? "not in boundary" : boundaries.Values.ElementAt(b_platformList.Key).Mark;
                    // The zone label goes on the same row as the zone's first platform, because
                    // FillPlatform pre-increments relativeRow.
                    DetailSheet_sf.Rows[rowIndex + relativeRow + 1]["Zone"] = bName;
                }
                foreach (var selectedZonePlatform in GroupResult(b_platformList.Value))
                {
                    FillPlatform(++relativeRow, selectedZonePlatform.Key, selectedZonePlatform.Value);
                }

                relativeRow++;
                // A zone index with no topsoil entry, such as -1, reports zero volume.
                double vol = topSoilVolClass.Vol.ContainsKey(b_platformList.Key) ? topSoilVolClass.Vol[b_platformList.Key] : 0;

                FillTopSoilCalc(relativeRow, vol);

                if (vol != 0)
                {
                    // With more than two zone groups, each volume is labelled with its boundary
                    // mark and followed by '/'. Otherwise the bare value is appended; 2.5e9
                    // becomes "2.50".
                    if (meshGrouping.Count > 2)
                        topSoil += $"boundary {bName}:{vol / 1e9:0.00}/";
                    else
                        topSoil += $"{vol / 1e9:0.00}";
                }

                // Sub-platform cut and fill for this zone are added onto the zone's topsoil row,
                // not onto separate rows.
                if(meshGroupingSub.ContainsKey(b_platformList.Key))
                {
                    //there are step in this zone, one zone at a time.
                    var step = meshGroupingSub[b_platformList.Key];
                    if (step.Count != 0)
                    {
                        FillSubPlatformSlopeOut(relativeRow,  step);
                        FillSubPlatformSlopeIn(relativeRow,  step);
                    }
                }
            }

            // Removes the separator left after the last labelled boundary.
            topSoil = topSoil.TrimEnd('/');

            relativeRow++;

            // total
            DetailSheet_sf.Rows[rowIndex + relativeRow]["Area Name"] = "Total";

            DetailSheet_sf.Rows[rowIndex + relativeRow]["Plane Area\n (m^2)"] = platformList.Sum(platform => platform.Key.PolyBound().Area) / 1e6;
            // This tag lets the later GetCellValue calls with "Total_Tag" address this row.
            DetailSheet_sf.Rows[rowIndex + relativeRow]["Tag"] = "Total_Tag";

            DetailSheet_sf.Rows[rowIndex + relativeRow]["Bank Cut\n (m^3)"] = platformList.Sum(keyValue => keyValue.Value.BankCut()) / 1e9;
            DetailSheet_sf.Rows[rowIndex + relativeRow]["Bank Fill\n (m^3)"] = platformList.Sum(keyValue => keyValue.Value.BankFill()) / 1e9;

            DetailSheet_sf.Rows[rowIndex + relativeRow]["Topsoil stripping\n vol (m^3)"] = topSoilVolClass.Vol.Values.Sum() / 1e9;

            // write auto slope bank cut fill
            WriteAutoSlopeBankCutFill(relativeRow, subPlatformList, Direction.Out,"AutoSlope\n Out Fill(m^3)","AutoSlope\n Out Cut(m^3)");
            // Slopes with the Boundary direction go into the same Out columns as Out slopes, and
            // because the writes accumulate, the two are summed.
            WriteAutoSlopeBankCutFill(relativeRow, subPlatformList, Direction.Boundary, "AutoSlope\n Out Fill(m^3)", "AutoSlope\n Out Cut(m^3)");
            WriteAutoSlopeBankCutFill(relativeRow, subPlatformList, Direction.In, "AutoSlope\n In Fill (m^3)","AutoSlope\n In Cut(m^3)");

            // ReSharper disable once PossibleInvalidOperationException
            var bankCut = (double)DetailSheet_sf.GetCellValue("Bank Cut\n (m^3)", "Total_Tag") +
                          (double)DetailSheet_sf.GetCellValue("AutoSlope\n Out Cut(m^3)", "Total_Tag") +
                          (double)DetailSheet_sf.GetCellValue("AutoSlope\n In Cut(m^3)", "Total_Tag");

            SummarySheet_sf.SetCellValue("Value", "BankCut_Tag", $"{bankCut:0.00}");

            // ReSharper disable once PossibleInvalidOperationException
            double expandedCut = Convert.ToDouble(SummarySheet_sf.GetCellValue("Value", "SwellFactor_Tag")) * Convert.ToDouble(SummarySheet_sf.GetCellValue("Value", "BankCut_Tag"));

            // Expanded cut is calculated from the rounded bank cut just written, not from the
            // unrounded sum.
            SummarySheet_sf.SetCellValue("Value", "ExpandedCut_Tag", $"{expandedCut:0.00}");

            // Total fill is platform bank fill plus auto-slope out fill plus auto-slope in fill,
            // all read from the Total row.
            double bankFill = Convert.ToDouble(DetailSheet_sf.GetCellValue("Bank Fill\n (m^3)", "Total_Tag")) +
                              Convert.ToDouble(DetailSheet_sf.GetCellValue("AutoSlope\n Out Fill(m^3)", "Total_Tag")) +
                              Convert.ToDouble(DetailSheet_sf.GetCellValue("AutoSlope\n In Fill (m^3)", "Total_Tag"));

            SummarySheet_sf.SetCellValue("Value", "BankFill_Tag", $"{bankFill:0.00}");

            // Compacted fill is calculated from the rounded bank fill stored above.
            double compactFill = Convert.ToDouble(SummarySheet_sf.GetCellValue("Value", "BankFill_Tag")) / Convert.ToDouble(SummarySheet_sf.GetCellValue("Value", "ShrinkFactor_Tag"));
            SummarySheet_sf.SetCellValue("Value", "CompactFill_Tag", $"{compactFill:0.00}");

            // A positive balance means expanded cut exceeds compacted fill.
            double exportImport = Convert.ToDouble(SummarySheet_sf.GetCellValue("Value", "ExpandedCut_Tag")) -
                                  Convert.ToDouble(SummarySheet_sf.GetCellValue("Value", "CompactFill_Tag"));

            SummarySheet_sf.SetCellValue("Value", "ExportImport_Tag", $"{exportImport:0.00}");

            // ReSharper disable once PossibleInvalidOperationException
            var zoneArea = (double)DetailSheet_sf.GetCellValue("Plane Area\n (m^2)", "Total_Tag");

            // Zone area is the total platform plane area; sub-platforms are not included.
            SummarySheet_sf.SetCellValue("Value", "ZoneArea_Tag", $"{zoneArea:0.00}");

            SummarySheet_sf.SetCellValue("Value", "SoilDepth_Tag", 0.0);

            // The soil volume is stored as text, either a bare volume or labelled per-boundary
            // volumes.
            SummarySheet_sf.SetCellValue("Value", "SoilVolume_Tag", topSoil);

            // The area sums every boundary's stripped area. In footprint mode this covers only the
            // merged platform outlines.
            double boundaryArea = topSoilVolClass.Area.Values.Sum() / 1e6;

            SummarySheet_sf.SetCellValue("Value", "BoundaryArea_Tag", $"{boundaryArea:0.00}");

            SummarySheet_sf.SetCellValue("Value", "SoilDepth_Tag", WriteTopSoil(boundaries.Values.ToList()));


            // remove empty rows
            var removableRows = DetailSheet_sf.Rows.Cast<DataRow>().ToList().FindAll(Row => string.IsNullOrEmpty(string.Join("", Row.ItemArray)));
            // The rows are copied to a list before removal, because removing rows while
            // enumerating the collection would throw. A row counts as empty when all its values,
            // DBNull included, join to an empty string.
            removableRows.ForEach(Row => DetailSheet_sf.Rows.Remove(Row));
        }


        /// <summary>
        /// Offset added to every detail-row index. The default is zero, and Populate sets it to
        /// zero.
        /// </summary>
        int rowIndex;

        /// <summary>
        /// Adds the cut and fill of every sub-platform with the given slope direction, across all
        /// zones, to the cut and fill cells already in the row. An existing cell value is kept, so
        /// repeated calls for the same columns accumulate.
        /// </summary>
        void WriteAutoSlopeBankCutFill(int relativeRow, IEnumerable<KeyValuePair<ISubPlatform, CondensedMeshWithPlatForm>> subPlatformList, Direction direction,
            string autoSlopeFill, string autoSlopeCut)
        {
            var autoSlopeOutCut = DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeFill] != DBNull.Value
                ? (double)DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeCut]
                : 0;

            var autoSlopeOutFill = DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeCut] != DBNull.Value
                ? (double)DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeFill]
                : 0;

            // Only sub-platforms whose slope direction matches contribute; the rest leave the
            // stored value unchanged.
            autoSlopeOutCut += subPlatformList.Where(keValue => keValue.Key.CutFillOption.SlopeDirection == direction)
                              .Sum(keyValue => keyValue.Value.BankCut()) / 1e9;

            autoSlopeOutFill += subPlatformList.Where(keValue => keValue.Key.CutFillOption.SlopeDirection == direction)
                               .Sum(keyValue => keyValue.Value.BankFill()) / 1e9;

            DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeFill] = autoSlopeOutFill;
            DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeCut] = autoSlopeOutCut;
        }



        /// <summary>
        /// Out and Boundary slopes both accumulate into the Out columns for this row.
        /// </summary>
        void FillSubPlatformSlopeOut(int relativeRow, IEnumerable<KeyValuePair<ISubPlatform, CondensedMeshWithPlatForm>> platform)
        {
            this.FillSubPlatformGeneral(relativeRow, "AutoSlope\n Out Cut(m^3)", "AutoSlope\n Out Fill(m^3)", platform, Direction.Out);
            this.FillSubPlatformGeneral(relativeRow, "AutoSlope\n Out Cut(m^3)", "AutoSlope\n Out Fill(m^3)", platform, Direction.Boundary);
        }

        void FillSubPlatformSlopeIn(int relativeRow, IEnumerable<KeyValuePair<ISubPlatform, CondensedMeshWithPlatForm>> platform)
        {
            this.FillSubPlatformGeneral(relativeRow, "AutoSlope\n In Cut(m^3)", "AutoSlope\n In Fill (m^3)", platform, Direction.In);
        }

        /// <summary>
        /// Converts the volume to m^3; a value of zero still writes 0 rather than leaving the cell
        /// empty.
        /// </summary>
        void FillTopSoilCalc(int relativeRow, double vol)
        {
            DetailSheet_sf.Rows[rowIndex + relativeRow]["Topsoil stripping\n vol (m^3)"] = vol / 1e9;
        }

        /// <summary>
        /// Adds to the row's current cell values instead of replacing them, with DBNull treated as
        /// zero, so several directions can share the same columns.
        /// </summary>
        private void FillSubPlatformGeneral(int relativeRow, string autoSlopeCutIndex, string autoSlopeFillIndex, IEnumerable<KeyValuePair<ISubPlatform, CondensedMeshWithPlatForm>> platform, Direction direction)
        {
            var autoSlopeOutCut = DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeCutIndex] != DBNull.Value ? (double)DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeCutIndex] : 0;
            var autoSlopeFill = DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeFillIndex] != DBNull.Value ? (double)DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeFillIndex] : 0;

            // Only sub-platforms with the given slope direction are summed.
            autoSlopeOutCut += ExpressionHelper.SumBankCut(platform, direction) / 1e9;
            autoSlopeFill += ExpressionHelper.SumBankFill(platform, direction) / 1e9;

            DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeCutIndex] = autoSlopeOutCut;
            DetailSheet_sf.Rows[rowIndex + relativeRow][autoSlopeFillIndex] = autoSlopeFill;
        }

        /// <summary>
        /// Writes one detail row for a group of same-named platforms, with each value summed over
        /// the group. Areas are divided by 1e6 and volumes by 1e9.
        /// </summary>
        void FillPlatform(int relativeRow,
            string platformName,
            IEnumerable<KeyValuePair<Platform, CondensedMeshWithPlatForm>> platform)
        {
            DetailSheet_sf.Rows[rowIndex + relativeRow]["Area Name"] = platformName;

            DetailSheet_sf.Rows[rowIndex + relativeRow]["Plane Area\n (m^2)"] = ExpressionHelper.SumPlatformArea(platform) / 1e6;

            DetailSheet_sf.Rows[rowIndex + relativeRow]["Subgrade or\n Concrete Thk (m)"] = ExpressionHelper.SumPavementThickness(platform);

            DetailSheet_sf.Rows[rowIndex + relativeRow]["Subgrade or\n Concrete vol (m^3)"] = ExpressionHelper.SumPavementVolume(platform) / 1e9;

            DetailSheet_sf.Rows[rowIndex + relativeRow]["Bank Cut\n (m^3)"] = ExpressionHelper.SumBankCut<Platform>(platform) / 1e9;

            DetailSheet_sf.Rows[rowIndex + relativeRow]["Bank Fill\n (m^3)"] = ExpressionHelper.SumBankFill<Platform>(platform) / 1e9;
        }

        /// <summary>
        /// Computes stripped topsoil volume and area for each boundary from the survey points.
        /// Results are indexed by boundary position.
        /// </summary>
        class TopSoilVolClass
        {
            public List<Point3D> surveyPoints;
            public List<PolygonD> polies;
            public List<double> offset;
            /// <summary>
            /// Holds the volume per boundary index, filled by Compute; it is null before Compute
            /// runs.
            /// </summary>
            public Dictionary<int, double> Vol;
            public List<PolygonD> PolygonArea = new List<PolygonD>();
            /// <summary>
            /// Holds the stripped area per boundary index, filled by Compute; it is null before
            /// Compute runs.
            /// </summary>
            public Dictionary<int, double> Area;
            /// <summary>
            /// When this field is set, Compute works over the platform footprints; when it is null,
            /// Compute works over the whole boundary polygons.
            /// </summary>
            private readonly List<Tuple<PolygonD, List<PolygonD>>> platformWithinBoundaries;

            /// <summary>
            /// Mode for whole boundaries; the depth at position i applies to boundary i.
            /// </summary>
            public TopSoilVolClass(List<Point3D> surveyPoints, List<PolygonD> boundaries, List<double> topSoilDepth)
            {
                this.surveyPoints = surveyPoints;
                this.polies = boundaries;
                this.offset = topSoilDepth;
            }

            /// <summary>
            /// Mode for platform footprints; each tuple's footprint list is merged and uses the
            /// depth at the same position.
            /// </summary>
            public TopSoilVolClass(List<Point3D> surveyPoints,
            List<Tuple<PolygonD, List<PolygonD>>> platformWithinBoundaries, List<double> topSoilDepth)
            {
                this.surveyPoints = surveyPoints;
                this.platformWithinBoundaries = platformWithinBoundaries;
                this.offset = topSoilDepth;
            }

            public void Compute()
            {
                // Each result tuple holds a volume and then an area. Tuple i becomes Vol[i] and
                // Area[i].
                List<Tuple<double, double>> result = platformWithinBoundaries == null ? this.ComputeBoundedArea(this.surveyPoints, this.polies, this.offset) : this.ComputePlatformArea(this.surveyPoints, this.platformWithinBoundaries, this.offset);

                this.Area = new Dictionary<int, double>();
                this.Vol = new Dictionary<int, double>();
                for (int i = 0; i < result.Count; i++)
                {
                    Tuple<double, double> item = result[i];

                    this.Vol[i] = item.Item1;
                    this.Area[i] = item.Item2;
                }
            }

            /// <summary>
            /// For boundary i, unions its footprints, measures each merged outline at that
            /// boundary's depth, and sums the results into one volume and area. A boundary with no
            /// footprints still adds an entry, which keeps the indices aligned.
            /// </summary>
            List<Tuple<double, double>> ComputePlatformArea(List<Point3D> points, List<Tuple<PolygonD, List<PolygonD>>> platformInBoundaries, List<double> topSoilDepth)
            {
                List<Tuple<double, double>> boundedTopsoil = new List<Tuple<double, double>>(topSoilDepth.Count);
                for (int i = 0; i < platformInBoundaries.Count; i++)
                {
                    var platformBoundPolygon = platformInBoundaries[i].Item2;
                    var topSoil = topSoilDepth[i];
                    // Only the exterior of each merged polygon is kept, so any holes in the union
                    // are measured as covered.
                    List<PolygonD> boundaryPolygon = DALSARIO.CGAPINet.CGAPIInteropWrapper.PolygonUnion(platformBoundPolygon).Select(p => p.Exterior).ToList();
                    PolygonArea.AddRange(boundaryPolygon);
                    // Every merged outline of this boundary uses the same depth.
                    var topSoilResultPerBoundary = this.ComputeBoundedArea(points, boundaryPolygon, Enumerable.Repeat(topSoil, boundaryPolygon.Count).ToList());

                    double v = topSoilResultPerBoundary.Sum((p) => p.Item1);
                    double a = topSoilResultPerBoundary.Sum((p) => p.Item2);
                    boundedTopsoil.Add(new Tuple<double, double>(v, a));
                }
                return boundedTopsoil;
            }

            /// <summary>
            /// Returns one tuple per bound, pairing the volume from ComputeVol with the area summed
            /// over the bound's overlaid mesh. Zip stops at the shorter of the two sequences.
            /// </summary>
            List<Tuple<double, double>> ComputeBoundedArea(List<Point3D> points, List<PolygonD> bounds, List<double> depth)
            {
                var projectedVolume = new PolyFaceTranslateVolComputation(points, bounds);

                var eachBoundVol = projectedVolume.ComputeVol(depth);

                var eachBoundArea = projectedVolume.OverlaidMeshNetwork.Select(t => t.Sum(pol => pol.Area()));

                return eachBoundVol.Zip(eachBoundArea, (a, v) => new Tuple<double, double>(a, v)).ToList();
            }
        }
    }
}
