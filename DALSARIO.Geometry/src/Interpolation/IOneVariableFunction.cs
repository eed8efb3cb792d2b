namespace DALSARIO.Geometry.Interpolation
{
    /// <summary>
    /// A function of a single variable, used for interpolation.
    /// </summary>
    public interface IOneVariableFunction
    {
        /// <summary>
        /// 计算某x处的函数值y
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        double Value(double x);
    }
}
