/*
 * Records, for each road string, which analysis steps are switched on. The flags are kept as a
 * bool list indexed by the AnalysisSteps value. Adding a step for a new road string first creates
 * an all-false list, then sets the one flag. isToBeAnalyzed returns false for road strings that
 * were never added. AnalyseVertAlignment is a separate flag that is not kept per road string.
 */
using System;
using System.Collections.Generic;

using DALSARIO.RenviTra.Engine;

namespace DALSARIO.BrivoVik.Validation
{
    public class AnalysisParam
    {
        public enum AnalysisSteps
        {
            HorzAlignment,  //0
            RoadWidth,      //1
            SuperElevation, //2
        }

        #region Properties

        public Boolean AnalyseVertAlignment { get; set; }



        /// <summary>
        /// Each list has one entry per AnalysisSteps member, three here, at index (int)step. This
        /// relies on the enum values running 0, 1, 2 without gaps.
        /// </summary>
        Dictionary<RoadString, List<bool>> settings = new Dictionary<RoadString, List<bool>>();

        #endregion

        public void setAnalyseAll(Project p)
        {
            foreach (RoadString rs in p.RoadStrings)
            {
                this.addForAnalysis(rs);
            }
        }

        public void setAnalyseForAll(Project p, AnalysisParam.AnalysisSteps type)
        {
            foreach (RoadString rs in p.RoadStrings)
            {
                this.addForAnalysis(rs, type);
            }
        }

        public bool isToBeAnalyzed(RoadString rs, AnalysisParam.AnalysisSteps type)
        {
            if (!settings.ContainsKey(rs))
                return false;
            return settings[rs][(int)type];
        }

        public void addForAnalysis(RoadString rs, AnalysisParam.AnalysisSteps type)
        {
            if (!settings.ContainsKey(rs))
            {
                settings.Add(rs, new List<bool>());
                // The loop only sizes the list. For example, a first addForAnalysis(rs, RoadWidth)
                // gives [false, true, false].
                foreach (AnalysisSteps s in Enum.GetValues(typeof(AnalysisSteps)))
                {
                    AnalysisSteps val = s; //Just iterate
                    settings[rs].Add(false);
                }
            }
            settings[rs][(int)type] = true;
        }

        public void addForAnalysis(RoadString rs)
        {
            foreach (AnalysisSteps s in Enum.GetValues(typeof(AnalysisSteps)))
            {
                this.addForAnalysis(rs, s);
            }
        }

        /// <summary>
        /// Drops the whole entry, so every step for rs then reports false.
        /// </summary>
        public void removeFromAnalysis(RoadString rs)
        {
            settings.Remove(rs);
        }

        public void removeFromAnalysis(RoadString rs, AnalysisParam.AnalysisSteps type)
        {
            // Clearing a step for a road string that was never added does nothing.
            if (!settings.ContainsKey(rs))
                return;
            settings[rs][(int)type] = false;
        }
    }
}
