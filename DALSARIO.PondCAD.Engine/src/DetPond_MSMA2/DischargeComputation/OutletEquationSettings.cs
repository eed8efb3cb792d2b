namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    public class OutletEquationSettings
    {
        /// <summary>
        /// Compute the broad crested weir coefficient automatically
        /// </summary>
        public bool BroadCrestedWeirAutoCalculate { get; set; }

        /// <summary>
        /// Manual Broad Crested Weir Constant
        /// </summary>
        public double BroadCrestedWeirC { get; set; }

        /// <summary>
        /// Minimum Sharp Crested Weir Constant
        /// </summary>
        public double SharpCrestedWeirCMin { get; set; }

        /// <summary>
        /// Use partial lower level opening for broad-crested weir and
        /// orifice computations
        /// </summary>
        public bool UseBCWeirOrificePartialOpening { get; set; }

        /// <summary>
        /// OrificeEq Constant
        /// </summary>
        public double OrificeEqConstant { get; set; }

        /// <summary>
        /// Defaults: automatic broad-crested coefficient (the manual value 1.7 is used only when
        /// this is switched off), orifice constant 0.6, and a sharp-crested minimum of 1.84.
        /// </summary>
        public OutletEquationSettings()
        {
            BroadCrestedWeirAutoCalculate = true;
            BroadCrestedWeirC = 1.7;
            UseBCWeirOrificePartialOpening = false;
            OrificeEqConstant = 0.6;
            SharpCrestedWeirCMin = 1.84;
        }
    }
}
