namespace DALSARIO.RenviTra.Engine.Standards.V1 {
    /// <summary>
    /// 路肩寬度
    /// </summary>
    /// <remarks>
    /// 路肩的左右寬度
    /// </remarks>
    public struct MarginalStripWidth {
        /// <summary>
        /// 路肩左寬
        /// </summary>
        public double Lt;

        /// <summary>
        /// 路肩右寬
        /// </summary>
        public double Rt;

        /// <summary>
        /// 路肩的左右寬度
        /// </summary>
        /// <param name="lt"> 路肩左寬 </param>
        /// <param name="rt"> 路肩右寬 </param>
        public MarginalStripWidth(double lt, double rt) {
            Lt = lt;
            Rt = rt;
        }
    }

}
