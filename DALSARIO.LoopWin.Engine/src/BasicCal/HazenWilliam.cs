using System;

namespace DALSARIO.LoopWin.Engine.BasicCal
{
    internal class HazenWilliam
    {
        /// <summary>
        /// compute the head loss of a section of pipe
        /// </summary>
        /// <param name="Q">discharge of the pipe</param>
        /// <param name="C">the constant for this particular type of pipe</param>
        /// <param name="L">the length of the pipe</param>
        /// <param name="D">the diameter of the pipe</param>
        /// <returns></returns>
        public static Double hf(Double Q, Double C, Double L, Double D)
        {
            // Hazen-Williams in SI form: hf = 10.7·L·(Q/C)^1.85 / D^4.87.
            return 10.7 * Math.Pow(Q / C, 1.85) * L * Math.Pow(D, -4.87);
        }
    }
}
