/*
 * Gathers the PondCAD parameter groups behind one interface of get-only properties. These cover
 * general, IDF, OSD, MSMA2, pond, sediment basin, RWH, detailing, report, colour layer and data
 * settings. General is typed as the IParaGeneral interface.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;

namespace Parameter.PondCAD
{
    public interface IPondCADParam
    {
        IParaGeneral General { get; }
        ParaIDF PondCADIDF { get; }
        ParaOSD PondCADOSD { get; }
        ParaGeneral_MSMA2 PondCADMSMA2General { get; }
        ParaReport_MSMA2 PondCADMSMA2Report { get; }
        ParaPond_MSMA2 PondCADPond_MSMA2 { get; }
        ParaPondWaterProfile PondCADPondWaterProfile { get; }
        ParaPondDetailing PondCADPondDetailing { get; }
        ParaSedBasin PondCADSedBasin { get; }
        ParaSedBasinDetailing PondCADSedBasinDetailing { get; }
        ParaRWH PondCADRWH { get; }
        ParaRWHDetailList PondCADRWHDetailList { get; }
        ParaOSDDetailing PondCADOSDDetailing { get; }
        ParaPond PondCADPond { get; }
        /// <summary>
        /// The fully qualified name fixes which ParaReport type this property returns, whatever the
        /// two using directives bring into scope.
        /// </summary>
        DALSARIO.Parameters.ParaReport Report { get; }
        ColorLayers PondCADColorLayers { get; }

        ParaData PondCADData { get; }
    }
}
