/*
 * Holds the latest feedback from each of the three engines and formats it as markup text. A slot
 * is null when that engine gave no feedback. AllPass is true only when all three slots are null.
 * Description joins a heading and the engine's description for each non-null slot, in LoopWin,
 * drainage, sewerage order.
 */
using System;

namespace DALSARIO.MiTS.Data
{
    public class AnalysisFeedbackArgs : EventArgs
    {
        public LoopWin.Data.AnalysisFeedbackArgs LwAnalysisArgs { get; set; }
        public DraNet.Data.AnalysisFeedbackArgs DrAnalysisArgs { get; set; }
        public SewNet.Data.AnalysisFeedbackArgs SwAnalysisArgs { get; set; }

        /// <summary>
        /// A non-null slot makes this false whatever that feedback contains.
        /// </summary>
        public bool AllPass =>
            LwAnalysisArgs == null && DrAnalysisArgs == null && SwAnalysisArgs == null;

        public string Description
        {
            get
            {
                string description = string.Empty;
                if (LwAnalysisArgs != null)
                {
                    description += $"<Underline><Bold>LoopWin Result:</Bold></Underline>{Environment.NewLine}";
                    // Two newlines close each section. With only the sewer slot set, the result is
                    // its heading line, its description and one blank line.
                    description += LwAnalysisArgs.Description + Environment.NewLine + Environment.NewLine;
                }

                if (DrAnalysisArgs != null)
                {
                    description += $"<Underline><Bold>Drainage Result:</Bold></Underline>{Environment.NewLine}";
                    description += DrAnalysisArgs.Description + Environment.NewLine + Environment.NewLine;
                }

                if (SwAnalysisArgs != null)
                {
                    description += $"<Underline><Bold>Sewerage Result:</Bold></Underline>{Environment.NewLine}";
                    description += SwAnalysisArgs.Description + Environment.NewLine + Environment.NewLine;
                }

                return description;
            }
        }
    }
}
