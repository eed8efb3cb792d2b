/*
 * Contract for an end-area report view that can be reset or filled with configuration, header,
 * parameters and read-only section calculations.
 */
namespace DALSARIO.EW3D.EWReport.Presenter
{
    using System.Collections.ObjectModel;

    using DALSARIO.EW3D.EWReport.Volume;
    using DALSARIO.Parameters;

    public interface IEndAreaReportView
    {
        void Reset();
        void Report(ParaReport reportConfiguration, IParaGeneral reportHeader, EndAreaParameter parameter, ReadOnlyCollection<SectionCalculation> result);
    }
}
