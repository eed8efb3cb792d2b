/*
 * Builds a SewerDesignConstraint from the design parameters. The depth, gradient and velocity
 * limits are routed through DongleInstance.Execute under FileID, and the other limits are taken
 * directly from the parameters. Generate must be called before ConstraintResult is read.
 */
using DALSARIO.Communication;
using DALSARIO.Communication.PcEnd;
using System;
using System.Runtime.InteropServices;

namespace DALSARIO.SewNet.SewNetEngine.Protection
{
    class ConvertConstraint : IPcExf
    {
        private Parameters.SewNet.Design ParaDesign;
        public ConvertConstraint(Parameters.SewNet.Design paraDesign)
        {
            ParaDesign = paraDesign;
        }

        public SewerDesignConstraint ConstraintResult { get; private set; }
        /// <summary>
        /// Carries inverse gradients, narrowed to float on construction; the constructor takes
        /// minimum velocity before maximum, and Generate passes them in that order.
        /// </summary>
        struct _dataIn
        {
            public float MinDepth;
            public float MaxInverseGradient;
            public float MinInverseGradient;
            public float MaxVelocity;
            public float MinVelocity;
            public _dataIn(double minDepth, double maxInverGradient, double minInverseGradient, double minVelocity, double maxVelocity)
            {
                MinDepth = (float)minDepth;
                MaxInverseGradient = (float)maxInverGradient;
                MinInverseGradient = (float)minInverseGradient;
                MaxVelocity = (float)maxVelocity;
                MinVelocity = (float)minVelocity;
            }
        }

        /// <summary>
        /// Returns plain gradients rather than inverse ones; the trailing array is marshalled as a
        /// fixed block of 4 bytes.
        /// </summary>
        struct _data_out
        {
            public float MinDepth;
            public float MaxGradient;
            public float MinGradient;
            public float MaxVelocity;
            public float MinVelocity;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            byte[] randomNumber;
        }

        public string FileID => "3204";

        public void Generate()
        {
            var dataIn = new _dataIn(ParaDesign.MinDepth, ParaDesign.MaxInverseGradient, ParaDesign.MinInverseGradient, ParaDesign.MinVelocity, ParaDesign.MaxVelocity);
            var result = DongleInstance.Instance.Execute<_data_out>(FileID, dataIn);
            // Gradients are rounded on their inverse: 0.003 gives 333.333…, which rounds to 333.33
            // and is stored as 1/333.33. Velocities round to two decimals, MinDepth is kept as
            // returned, and the other depths are multiplied by 1000.
            ConstraintResult = new SewerDesignConstraint
            {
                MaxGradientValue = 1 / (Math.Round(1 / result.MaxGradient, 2)),
                MinGradientValue = 1 / (Math.Round(1 / result.MinGradient, 2)),
                MaxVelocity = Math.Round(result.MaxVelocity, 2),
                MinVelocity = Math.Round(result.MinVelocity, 2),
                MinDepth = result.MinDepth,
                MaxDepth = ParaDesign.MaxDepth * 1000,
                MinCoverValue = ParaDesign.MinCover * 1000,
                MinSewerDepth = ParaDesign.MinSewerDepth * 1000,
                MaxSewerDepth = ParaDesign.MaxSewerDepth * 1000,
                H2 = ParaDesign.ForceMain.MinEndIncrement
            };
        }
    }
}
