using System.Collections.Generic;
using DALSARIO.EW3D.EWReport.Volume;
using DALSARIO.Parameters;

namespace DALSARIO.EW3D.EWReport.Interface
{
    /// <summary>
    /// Turns the section results of an end-area calculation into a report on its view.
    /// </summary>
    public interface IReportPresenter
    {
        void Report(ParaReport reportConfiguration, IParaGeneral reportHeader, EndAreaParameter parameter, List<SectionResult> results);
    }
}
