using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public class ClashResult
    {
        #region Public Properties

        /// <summary>
        ///     Result for vertical clashs
        /// </summary>
        public IEnumerable<PipeVerticalClash> VerticalClashes { get; set; }

        /// <summary>
        ///     Clash info to be returned for manhole-sump collision clashes in the horizontal plane
        /// </summary>
        public IEnumerable<NodeNodeClash> ManholeSump { get; set; }

        /// <summary>
        ///     Clash info to be returned for manhole-pipe collision clashes in the horizontal plane
        /// </summary>
        public IEnumerable<NodePipeClash> ManholePipe { get; set; }

        /// <summary>
        /// Clash info for sump-pipe collision clashes in the horizontal plane.
        /// </summary>
        public IEnumerable<NodePipeClash> SumpPipe { get; set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Null input gives an empty list, so a clash set that was never filled adds nothing.
        /// </summary>
        private static List<IClashInfo> GetHorizontalClashInfo<T>(IEnumerable<T> clashes) where T : IHorizontalClash
        {
            var retVal = new List<IClashInfo>();

            if (clashes != null)
                foreach (var clash in clashes)
                    retVal.Add(clash);

            return retVal;
        } 

        #endregion

        /// <summary>
        ///     Obtains all clashes info From the result regardless of the type of clash
        /// </summary>
        /// <returns>Returns a list of clash infomation</returns>
        public List<IClashInfo> GetAllClashInfo()
        {
            var retVal = new List<IClashInfo>();

            if (VerticalClashes != null)
                foreach (var verticalClash in VerticalClashes)
                    retVal.AddRange(verticalClash.Clashes);

            retVal.AddRange(GetHorizontalClashInfo(ManholePipe));

            retVal.AddRange(GetHorizontalClashInfo(ManholeSump));

            retVal.AddRange(GetHorizontalClashInfo(SumpPipe));

            return retVal;
        }

        /// <summary>
        ///     Obtains the general clash status from all the clashes
        /// </summary>
        /// <returns>The general clash status after analysing all individual clashes</returns>
        public GeneralClashStatus ObtainClashStatus()
        {
            var clashInfo = GetAllClashInfo();

            // The overall status is the highest status of any clash, so this relies on the status
            // values rising with severity. With no clashes it is the status whose value is zero.
            var retVal = 0;

            foreach (var clash in clashInfo)
                retVal = Math.Max(retVal, (int) clash.ClashStatus);

            return (GeneralClashStatus) retVal;
        }
    }
}
