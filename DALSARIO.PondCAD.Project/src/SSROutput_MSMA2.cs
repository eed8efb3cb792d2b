/*
 * Plain holder for the values of one SSR calculation; nothing is computed here except SumCA.
 */
namespace DALSARIO.PondCAD.Project
{
    public sealed class SSROutput_MSMA2
    {
        public double td { get; set; }
        public double I { get; set; }
        public double C1 { get; set; }
        public double A1 { get; set; }
        public double C2 { get; set; }
        public double A2 { get; set; }

        /// <summary>
        /// Sum of C times A over the two parts: C1 0.9, A1 0.2, C2 0.5 and A2 0.6 give 0.18 + 0.30
        /// = 0.48.
        /// </summary>
        public double SumCA => C1 * A1 + C2 * A2;

        public double Qoverflow { get; set; }
        public double Qd { get; set; }
        public double PSD { get; set; }
        public double c { get; set; }
        public double d { get; set; }
        public double SSR { get; set; }
        public double QsecondaryOutletCapacity { get; set; }
    }
}
