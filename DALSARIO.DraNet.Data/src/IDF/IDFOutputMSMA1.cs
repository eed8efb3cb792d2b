namespace DALSARIO.DraNet.Data.IDF
{
    /// <summary>
    /// Results for the earlier manual edition, which adds areal reduction and 30/60-minute anchor
    /// values to the base output.
    /// </summary>
    public class IDFOutputMSMA1 : IDFOutput
    {
        /// <summary>
        /// Under this edition the intensity used downstream is the areal-reduced value, not the raw
        /// one.
        /// </summary>
        public override double ActualRainfallIntensity => FactoredRainfallIntensity;

        // =ARF7 ARF

        public double ArealReductionFactor
        {
            get => Get<double>();
            set => Set(value);
        }

        // =DF7*ARF7 Areal-Reduced Rainfall Intensity
        public double FactoredRainfallIntensity
        {
            get => Get<double>();
            set => Set(value);
        }

        // =DF8*ARF8 Factored Rainfall Depth
        public double FactoredRainfallDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        // =0.76*Ln(DF7)+2.54 Adjusted Ln(i)
        public double LnAvgRainfallIntensity
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Selects the Fd branch: when true Fd comes from the exponential formula, otherwise Fd is
        /// 1.
        /// </summary>
        public bool IsDurationLessThan30
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Intensity I-k Increment Factor, if duration is less than 30, Then Fd = (1-Exp(-1.83*DFType5-0.88))/0.87 Else Fd = 1
        /// </summary>
        public double Fd
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// 2.54 + 0.76 Ln(30) Unscaled 30 mins rainfall intensity
        /// </summary>
        public double P30LnRainfallIntensity
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// =EXP(IF(Return period>1, (BC24+DB24*LN(-LN(1-1/Return period)))+LN(1-ARF30)*LN(-LN(1-1/Return period))*0.78, LN(AverageRainfallIntensity30))) AverageRainfallintensity30
        /// </summary>
        public double P30RainfallIntensity
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Depth paired with P30RainfallIntensity for the 30-minute duration.
        /// </summary>
        public double P30RainfallDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        ///  Ln 60 Mins
        /// </summary>
        public double P60LnRainfallIntensity
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// =EXP((BC26+DB26*LN(-LN(1-1/Return period)))+LN(1-ARF60)*LN(-LN(1-1/Return period)*0.78) 60 Mins Rainfall Intensity
        /// </summary>
        public double P60RainfallIntensity
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Depth paired with P60RainfallIntensity for the 60-minute duration.
        /// </summary>
        public double P60RainfallDepth
        {
            get => Get<double>();
            set => Set(value);
        }
    }
}
