/*
 * Turns a list of section results into per-section calculations and hands them to an end-area
 * report view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALSARIO.EW3D.EWReport.Interface;
using DALSARIO.EW3D.EWReport.Volume;
using DALSARIO.Parameters;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    public class EndAreaReportPresenter : IReportPresenter
    {
        private readonly IEndAreaReportView view;

        public EndAreaReportPresenter(IEndAreaReportView reportView)
        {
            this.view = reportView;
        }

        public void Report(ParaReport reportConfiguration, IParaGeneral reportHeader, EndAreaParameter parameter, List<SectionResult> results)
        {
            // The view is reset first, and an empty result list still produces an empty report.
            view.Reset();
            List<SectionCalculation> list = new List<SectionCalculation>(results.Count);
            for (int index = 0; index < results.Count; ++index)
            {
                // The first section has no predecessor and gets the edge-only calculation; each
                // later one is paired with the previous result at the fixed parameter.Interval.
                SectionCalculation calculation = index == 0 ? (new SectionCalculation(results[index]))
                                                            : (new SectionCalculation(results[index], results[index - 1], parameter.Interval));
                // Names append the index to the cut line's mark, e.g. mark "A" gives "A-0", "A-1".
                calculation.SectionName = parameter.ReferenceCutLine.Mark + "-" + index.ToString();
                list.Add(calculation);
            }

            this.view.Report(reportConfiguration, reportHeader, parameter, new ReadOnlyCollection<SectionCalculation>(list));
        }
    }
}
