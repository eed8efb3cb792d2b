/*
 * Fills a detail grid and a summary grid with earthwork figures for a set of grid areas. GenData
 * writes one detail row per area point, with the area's mark, area and bank volumes on the area's
 * first row, and then a total row. From those totals it derives the summary's cut, expanded cut,
 * fill, compacted fill, export/import and zone area. Init and UpdateHeader both pass the report
 * parameters to the same header routine for the summary table. The summary's swell and shrink
 * factor cells must already hold numbers when GenData runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.OutputBase;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using System.Windows.Forms;
using DALSARIO.EW3D.EWEngine.Contours;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Events;
using Syncfusion.Drawing;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    internal class GridMtdPresenter
    {
        /// <summary>
        /// Summary values are stored as text in this two-decimal format and then parsed back, so
        /// every derived summary value is computed from rounded inputs.
        /// </summary>
        private const string N2 = "0.00";

        private SfDataGrid GridSpreadSum;
        private SfDataGrid GridSpreadDet;
        #region constructor

        public GridMtdPresenter(SfDataGrid sum, SfDataGrid det)
        {
            GridSpreadSum = sum;
            GridSpreadDet = det;
        }

        private DataTable SummaryView
        {
            get { return (DataTable)GridSpreadSum.DataSource; }
        }

        private DataTable DetailView
        {
            get { return (DataTable)GridSpreadDet.DataSource; }
        }
        #endregion

        #region events

        public void Init(ParaReport paraReport, IParaGeneral paraGeneral, BankFactor bankFactor)
        {
            PresenterBase.HeaderSf(SummaryView, paraReport, paraGeneral, bankFactor);
        }

        public void UpdateHeader(ParaReport report, IParaGeneral general, BankFactor bankFactor)
        {
            PresenterBase.HeaderSf(SummaryView, report, general, bankFactor);
        }

        internal void GenData(IEnumerable<AreaOglpl> areaList)
        {
            int startRow = 0;
            int count = 0;

            #region detail view

            // new rows
            for (int i = 0; i < 100 + areaList.Sum(area => area.PointList.Count); i++)
            {
                // Each row is added empty, one per point plus 100 spare rows, and every row still
                // empty at the end is removed.
                DetailView.Rows.Add();
            }

            List<string> excludedAreaMarks = new List<string>();
            foreach (AreaOglpl area in areaList)
            {
                // count is advanced before writing, so row 0 stays empty and each area starts
                // right after the previous one; for example, areas of 3 and 2 points fill rows 1-3
                // and 4-5, and the total lands on row 6.
                count++;
                // An area with a NaN cut or fill is still listed, but its mark is collected for
                // the exclusion note, and the totals below count its NaN values as 0.
                if (Double.IsNaN(area.BankCut) || Double.IsNaN(area.BankFill))
                    excludedAreaMarks.Add(area.AreaMark);

                DetailView.Rows[startRow + count]["Area Element"] = area.AreaMark;
                DetailView.Rows[startRow + count]["Area(m^2)"] = area.Area / 1000000;

                for (int i = 0; i < area.PointList.Count; i++)
                {
                    // Heights are scaled by 1/1000, areas by 1/1e6 and volumes by 1/1e9, which are
                    // the linear, square and cubic forms of one unit factor.
                    DetailView.Rows[startRow + count]["OGL(m)"] = area.PointList[i].OglZ / 1000;
                    DetailView.Rows[startRow + count]["PL(m)"] = area.PointList[i].PlZ / 1000;

                    if (i == 0)
                    {
                        DetailView.Rows[startRow + count]["Bank Cut(m^3)"] = area.BankCut / 1000000000;
                        DetailView.Rows[startRow + count]["Bank Fill (m^3)"] = area.BankFill / 1000000000;
                    }

                    if (i != area.PointList.Count - 1)
                        count++;
                }
            }

            count++;

            DetailView.Rows[startRow + count]["Area Element"] = "Total:";
            DetailView.Rows[startRow + count]["Tag"] = "Total_Tag";
            DetailView.Rows[startRow + count]["Area(m^2)"] = areaList.Sum(area => Double.IsNaN(area.Area) ? 0 : area.Area) / 1000000;
            // Totals are taken as absolute values, so cut and fill show as non-negative
            // magnitudes.
            DetailView.Rows[startRow + count]["Bank Cut(m^3)"] = Math.Abs(areaList.Sum(area => double.IsNaN(area.BankCut) ? 0 : area.BankCut)) / 1000000000;
            DetailView.Rows[startRow + count]["Bank Fill (m^3)"] = Math.Abs(areaList.Sum(area => double.IsNaN(area.BankFill) ? 0 : area.BankFill)) / 1000000000;

            double bankCutVol = (double)DetailView.Rows[startRow + count]["Bank Cut(m^3)"];
            SummaryView.SetCellValue("Value", "BankCut_Tag", bankCutVol.ToString(N2));

            // Expanded cut is the swell factor times the bank cut re-read from its rounded text;
            // for example, a cut of 123.456 is stored as "123.46", and a factor of 1.2 gives
            // 148.152, shown as "148.15".
            double expandedCut = Convert.ToDouble(SummaryView.GetCellValue("Value", "SwellFactor_Tag")) *
                                 Convert.ToDouble(SummaryView.GetCellValue("Value", "BankCut_Tag"));
            SummaryView.SetCellValue("Value", "ExpandedCut_Tag", expandedCut.ToString(N2));

            double bankFillVol = Math.Abs((double)DetailView.Rows[startRow + count]["Bank Fill (m^3)"]);
            SummaryView.SetCellValue("Value", "BankFill_Tag", bankFillVol.ToString(N2));

            // Double division by the shrink factor means a zero factor yields Infinity, or NaN
            // when fill is also 0, rather than an exception.
            double compactFillVol = Convert.ToDouble(SummaryView.GetCellValue("Value", "BankFill_Tag")) /
                                    Convert.ToDouble(SummaryView.GetCellValue("Value", "ShrinkFactor_Tag"));
            SummaryView.SetCellValue("Value", "CompactFill_Tag", compactFillVol.ToString(N2));

            double exportImport = Convert.ToDouble(SummaryView.GetCellValue("Value", "ExpandedCut_Tag")) -
                                  Convert.ToDouble(SummaryView.GetCellValue("Value", "CompactFill_Tag"));
            SummaryView.SetCellValue("Value", "ExportImport_Tag", exportImport.ToString(N2));

            double zoneArea = (double)DetailView.Rows[startRow + count]["Area(m^2)"];
            SummaryView.SetCellValue("Value", "ZoneArea_Tag", zoneArea.ToString(N2));

            if (excludedAreaMarks.Count != 0)
            {
                // Builds a readable list of marks; for example, A, B, C becomes "A, B and C",
                // while a single mark stands alone.
                string elementNames = excludedAreaMarks.Count > 1
                    ? string.Join(", ", excludedAreaMarks.ToArray(), 0, excludedAreaMarks.Count - 1) + " and " + excludedAreaMarks.Last()
                    : excludedAreaMarks.Last();
                string description =
                    $"Grid element {elementNames} {(excludedAreaMarks.Count > 1 ? "are" : "is")} excluded from calculation because some of its points are outside of survey points area.\n";
                SummaryView.SetCellValue("Value", "ExcludedGridElements_Tag", description);
            }
                

            // Removes every row whose cells all render as empty text, which drops the padding and
            // the blank row 0; the rows are copied to a list first so the table is not changed
            // while it is being enumerated.
            DetailView.Rows.Cast<DataRow>().ToList().FindAll(Row => string.IsNullOrEmpty(string.Join("", Row.ItemArray)))
                .ForEach(Row =>
                {
                    DetailView.Rows.Remove(Row);
                });
            #endregion

        }

        #endregion
    }
}
