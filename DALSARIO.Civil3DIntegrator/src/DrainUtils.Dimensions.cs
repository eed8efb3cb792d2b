using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.DrainTypes;

namespace DALSARIO.Civil3DIntegrator
{
    public static partial class DrainUtils
    {
        /// <summary>
        /// Whether a catalogue size has the drain dimension (diameter for circular drains, width
        /// and height for the others), within Limits.
        /// </summary>
        public static bool IsTheSame(PartSize partSize, DimensionsBase dimensionBase, DrainTypes.ID id, Limits limits)
        {
            return IsTheSame(partSize.GetDiameterMM, partSize.GetBoxDimensionMM, dimensionBase, id, limits);
        }

        /// <summary>
        /// Whether a drawing pipe has the drain dimension, within Limits.
        /// </summary>
        public static bool IsTheSame(Pipe pipe, DimensionsBase dimensionBase, DrainTypes.ID id, Limits limits)
        {
            return IsTheSame(pipe.GetDiameterMM, pipe.GetBoxDimensionMM, dimensionBase, id, limits);
        }
    }
}
