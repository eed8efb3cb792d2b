/*
 * Contract for a report control that exposes two data grids, fills them from report parameters,
 * bank factors, a typed result list and boundary polygons, and exports to a file path.
 */
namespace DALSARIO.EW3D.EWReport.Interface
{
    using System.Collections.Generic;

    using DALSARIO.Geometry;
    using DALSARIO.Parameters;
    using DALSARIO.Parameters.EW3D;

    using Syncfusion.WinForms.DataGrid;

    public interface IEwReportControl<T>
    {
        SfDataGrid sfSpread { get; }
        SfDataGrid sfSpread2 { get; }
        void Show(ParaReport paraReport, IParaGeneral paraGeneral, BankFactor paraBankFactor, IEnumerable<T> resultList, List<PolygonD> polyBound);

        void Export(string filePath);
    }
}
