/*
 * Widens the minimum K value of each vertical curve in steps of interval, for as long as the
 * longer curve still fits beside its neighbours. A curve whose grade does not change is marked
 * finished at once. Each pass tries to grow every unfinished curve by one step, using the
 * neighbours' current K values. Once a step fails, that curve stays finished, and the loop ends
 * when every curve is finished.
 */
using System.Linq;

namespace DALSARIO.RenviTra.Engine
{
    public class VerticalAlignmentBestFit
    {
        /// <summary>
        /// Length must hold one more entry than minK, because Length[j + 1] is read for every
        /// curve, the last one included. The minK array is changed in place and the same array is
        /// returned.
        /// </summary>
        public double[] getBestFit(double[] initialGrade, double[] finalGrade, double[] minK, double[] Length, double interval)
        {
            double tempLengthK = 0,
                   tempLength_K_plus_1 = 0,
                   tempLength_K_minus_1 = 0;

            bool[] flag = new bool[minK.Length];

            for (int j = 0; j < flag.Length; j++)
                flag[j] = System.Math.Abs(finalGrade[j] - initialGrade[j]) == 0;

            while (flag.Contains(false))
            {
                for (int j = 0; j < minK.Length; j++)
                {
                    if(!flag[j])
                    {
                        if (j == 0)
                        {
                            // For grades of +2 and −3 with minK 20 and interval 1, the trial
                            // length is 21 × 5 = 105.
                            tempLengthK = (minK[j] + interval) * (System.Math.Abs(finalGrade[j] - initialGrade[j]));

                            if (minK.Length != 1)
                            {
                                tempLength_K_plus_1 = (minK[j + 1]) * (System.Math.Abs(finalGrade[j + 1] - initialGrade[j + 1]));

                                // The trial length must fit in the first length on its own, and
                                // together with the next curve's length in the following one. With
                                // lengths 200 and 150 and a next curve of 60, the check 165 < 150
                                // fails and the curve is marked finished.
                                if (tempLengthK < Length[j] && (tempLengthK + tempLength_K_plus_1) < Length[j + 1])
                                {
                                    minK[j] += interval;
                                    flag[j] = false;
                                }
                                else
                                {
                                    flag[j] = true;
                                }
                            }
                            else
                            {
                                // With a single curve, that curve must fit within both lengths on
                                // its own.
                                if (tempLengthK < Length[j] && tempLengthK < Length[j + 1])
                                {
                                    minK[j] += interval;
                                    flag[j] = false;
                                }
                                else
                                {
                                    flag[j] = true;
                                }
                            }
                        }
                        else if (j == minK.Length - 1)
                        {
                            tempLength_K_minus_1 = (minK[j - 1]) * (System.Math.Abs(finalGrade[j - 1] - initialGrade[j - 1]));
                            tempLengthK = (minK[j] + interval) * (System.Math.Abs(finalGrade[j] - initialGrade[j]));

                            // The last curve shares Length[j] with the previous curve and is
                            // checked on its own against Length[j + 1].
                            if ((tempLength_K_minus_1 + tempLengthK) < Length[j] && tempLengthK < Length[j + 1])
                            {
                                minK[j] += interval;
                                flag[j] = false;
                            }
                            else
                            {
                                flag[j] = true;
                            }
                        }
                        else
                        {
                            tempLength_K_minus_1 = (minK[j - 1]) * (System.Math.Abs(finalGrade[j - 1] - initialGrade[j - 1]));
                            tempLengthK = (minK[j] + interval) * (System.Math.Abs(finalGrade[j] - initialGrade[j]));
                            tempLength_K_plus_1 = (minK[j + 1]) * (System.Math.Abs(finalGrade[j + 1] - initialGrade[j + 1]));

                            // A middle curve must fit with its previous neighbour in Length[j] and
                            // with its next neighbour in Length[j + 1]; earlier curves may already
                            // have grown during this pass.
                            if ((tempLength_K_minus_1 + tempLengthK) < Length[j] && (tempLengthK + tempLength_K_plus_1) < Length[j + 1])
                            {
                                minK[j] += interval;
                                flag[j] = false;
                            }
                            else
                            {
                                flag[j] = true;
                            }
                        }

                    }

                }
            }

            return minK;
        }
    }
}
