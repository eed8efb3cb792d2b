using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.Parameters;
using DALSARIO.PondCAD.Data.Parameters;

namespace DALSARIO.PondCAD.Data.Compatibility
{
    using Parameter = DALSARIO.Parameters.Parameter;

    /// <summary>
    /// Moves the pond sections of an older single parameter set into the PondCAD parameters, and
    /// writes the report text styles back into the legacy report settings.
    /// </summary>
    public class ParametersConverter
    {
        /// <summary>
        /// The pond sections are the same types in both sets, so they are taken over as they are;
        /// project details and text styles go through the shared converters.
        /// </summary>
        public void Convert(Parameter old, Parameters.Parameters parameters)
        {
            new ProjectInfoConverter().Convert((ParaGeneral)old.General, parameters.ProjectInfo, parameters.Backup);
            parameters.PondCADIDF = old.PondCADIDF;
            parameters.PondCADData = old.PondCADData;
            parameters.PondCADOSD = old.PondCADOSD;
            parameters.PondCADMSMA2General = old.PondCADMSMA2General;
            parameters.PondCADMSMA2Report = old.PondCADMSMA2Report;
            parameters.Report = old.Report;
            parameters.PondCADOSDDetailing = old.PondCADOSDDetailing;
            parameters.PondCADPond = old.PondCADPond;
            parameters.PondCADPondDetailing = old.PondCADPondDetailing;
            parameters.PondCADPondWaterProfile = old.PondCADPondWaterProfile;
            parameters.PondCADPond_MSMA2 = old.PondCADPond_MSMA2;
            parameters.PondCADRWH = old.PondCADRWH;
            parameters.PondCADRWHDetailList = old.PondCADRWHDetailList;
            parameters.PondCADSedBasin = old.PondCADSedBasin;
            parameters.PondCADSedBasinDetailing = old.PondCADSedBasinDetailing;
            parameters.PondCADColorLayers = old.PondCADColorLayers;

            var textStyleConverter = new TextStyleConverter();
            var key = ReportTextStyleEnum.Header;
            foreach (var style in parameters.TxtStyles.All)
            {
                textStyleConverter.Convert(old.Report.TextStyles[key++], style);
            }
        }

        /// <summary>
        /// The collection lists its styles in the order of ReportTextStyleEnum, header to footer.
        /// </summary>
        public static void ReverseConvert(ParaReport report, TxtStylesCollection styles)
        {
            var textStyleConverter = new TextStyleConverter();
            var key = ReportTextStyleEnum.Header;
            foreach (var style in styles.All)
            {
                textStyleConverter.ReverseConvert(report.TextStyles[key++], style);
            }
        }
    }
}
