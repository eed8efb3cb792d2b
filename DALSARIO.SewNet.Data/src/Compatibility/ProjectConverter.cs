/*
 * Maps a design settings object into a sewer constraint, copying manhole depth, sewer depth,
 * cover, velocity and inverse gradient limits field by field.
 */
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.PE;
using DALSARIO.SewNet.Data.SewerTypes;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.SewNet.Data.Parameters;
using System;
using Param = DALSARIO.Parameters;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.SewNet.Data.Compatibility
{
    public partial class ProjectConverter : ProjectConverterBase
    {
        #region Convert Entity

        /// <summary>
        /// Returns a new SewerConstraint on every call; Design's MaxDepth and MinDepth become
        /// MaxMHDepth and MinMHDepth, while sewer depth, cover, velocity and gradient limits keep
        /// their names.
        /// </summary>
        public static SewerConstraint Convert(Design design)
        {
            return new SewerConstraint
            {
                MaxMHDepth = design.MaxDepth,
                MinMHDepth = design.MinDepth,
                MinSewerDepth = design.MinSewerDepth,
                MaxSewerDepth = design.MaxSewerDepth,
                MinCover = design.MinCover,
                MinVelocity = design.MinVelocity,
                MaxVelocity = design.MaxVelocity,
                MinInverseGradient = design.MinInverseGradient,
                MaxInverseGradient = design.MaxInverseGradient
            };
        }

        #endregion
    }
}
