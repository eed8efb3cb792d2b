/*
 * Turns a stored Manning coefficient description into the engine's matching coefficient object. It
 * picks the target type by testing the runtime type of the input in a fixed sequence. Most shapes
 * are built from their left height, width and right height together with the composite equation
 * given at construction, while pipe culverts take only a single value. Inputs of the uniform type,
 * or of any type not tested, end in an exception rather than a null result.
 */
using System;
using DALSARIO.Dranet.DranetEngine.Materials;

namespace DALSARIO.DraNet.Data.Compatibility
{
    public class ManningConverter
    {
        /// <summary>
        /// Composite equation handed to every shape-based engine coefficient; pipe culverts do not
        /// receive it.
        /// </summary>
        readonly CompositeManningEq _compositeEq;

        public ManningConverter(CompositeManningEq compositeEq)
        {
            this._compositeEq = compositeEq;
        }

        /// <summary>
        /// Tests run top to bottom and the first match returns; a null argument matches none of the
        /// is checks and so reaches the NotSupportedException at the end.
        /// </summary>
        public DALSARIO.Dranet.DranetEngine.Materials.IManningCoefficient Convert(Materials.IManningCoeff manningNew)
        {
            // Uniform coefficients are rejected with a plain Exception instead of being converted.
            if (manningNew is Materials.ManningCoeffUniform)
            {
                throw new Exception("Not supposed to have this type ManningCoeffUniform");
            }

            if (manningNew is Materials.ManningCoeffBox)
            {
                var mComp = (Materials.ManningCoeffBox)manningNew;

                return new DALSARIO.Dranet.DranetEngine.Materials.ManningCoefficientBox(_compositeEq, mComp.LeftHeight, mComp.Width, mComp.RightHeight);
            }

            if (manningNew is Materials.ManningCoeffUDrainDWF)
            {
                var mComp = (Materials.ManningCoeffUDrainDWF)manningNew;

                return new DALSARIO.Dranet.DranetEngine.Materials.ManningCoefficientUDrainDWF(_compositeEq, mComp.LeftHeight, mComp.Width, mComp.RightHeight);
            }
            
            if (manningNew is Materials.ManningCoeffUDrainStandard)
            {
                var mComp = (Materials.ManningCoeffUDrainStandard)manningNew;

                return new DALSARIO.Dranet.DranetEngine.Materials.ManningCoefficientUDrainStandard(_compositeEq, mComp.LeftHeight, mComp.Width, mComp.RightHeight);
            }

            if (manningNew is Materials.ManningCoeffPipeCulvert)
            {
              return new DALSARIO.Dranet.DranetEngine.Materials.ManningCoefficientPipeCulvert(((Materials.ManningCoeffPipeCulvert)manningNew).Value);
            }

            if (manningNew is Materials.ManningCoeffBoxCulvert)
            {
                var mComp = (Materials.ManningCoeffBoxCulvert)manningNew;

                return new DALSARIO.Dranet.DranetEngine.Materials.ManningCoefficientBoxCulvert(_compositeEq, mComp.LeftHeight, mComp.Width, mComp.RightHeight, mComp.TopCover);
            }

            // V shapes carry no width, so only the two heights reach the engine constructor.
            if (manningNew is Materials.ManningCoeffVShape)
            {
                var mComp = (Materials.ManningCoeffVShape)manningNew;

                return new DALSARIO.Dranet.DranetEngine.Materials.ManningCoefficientVShape(_compositeEq, mComp.LeftHeight, mComp.RightHeight);
            }

            if (manningNew is Materials.ManningCoeffTrapezoid)
            {
                var mComp = (Materials.ManningCoeffTrapezoid)manningNew;

                return new DALSARIO.Dranet.DranetEngine.Materials.ManningCoefficientTrapezoid(_compositeEq, mComp.LeftHeight, mComp.Width, mComp.RightHeight);
            }

            // Half-round and block shapes also pass BottomCurve as a fifth argument, in the same
            // position where the box culvert passes TopCover.
            if (manningNew is Materials.ManningCoeffHalfRound)
            {
                var mComp = (Materials.ManningCoeffHalfRound)manningNew;

                return new DALSARIO.Dranet.DranetEngine.Materials.ManningCoefficientHalfRound(_compositeEq, mComp.LeftHeight, mComp.Width, mComp.RightHeight, mComp.BottomCurve);
            }


            if (manningNew is Materials.ManningCoeffBlock)
            {
                var mComp = (Materials.ManningCoeffBlock)manningNew;

                return new DALSARIO.Dranet.DranetEngine.Materials.ManningCoefficientBlock(_compositeEq, mComp.LeftHeight, mComp.Width, mComp.RightHeight, mComp.BottomCurve);
            }

            throw new NotSupportedException();
        }
    }
}
