/*
 * Holds one loop's pipe lines and computes its Hardy Cross correction DeltaQ from their head
 * losses. It also checks convergence for each line and records each line's position in the shared
 * line-to-loop map.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Engine.BasicCal
{
    internal class Loop
    {
        public Double DeltaQ
        {
            get;
            private set;
        }

        public List<PipeLine> Lines
        {
            get;
            set;
        }
        public Loop()
        {
            Lines = new List<PipeLine>();
        }

        public Loop(List<PipeLine> Lines)
        {
            this.Lines = Lines;
        }

        public void AddLine(PipeLine Line)
        {
            Lines.Add(Line);
        }
        /// <summary>
        /// calculate the balance of the Hardy Cross Method
        /// </summary>
        /// <returns></returns>
        internal Double CalculateDeltaQ()
        {
            Double SumHf = 0.0;
            Double SumHfPerQ = 0.0;

            foreach (PipeLine thePipeLine in Lines)
            {
                Double hf;
                Double hfPerQ;

                thePipeLine.ComputeHeadLoss(out hf, out hfPerQ);

                //Traversal of the loop
                SumHf += hf;
                SumHfPerQ += hfPerQ;
            }
            
            // When every flow is zero, both sums are zero, and returning 0 avoids 0/0.
            if (SumHf == 0 && SumHfPerQ == 0)
            {
                return 0;
            }

            // The 1.85 is the Hazen-Williams flow exponent: since hf grows as Q^1.85, its slope is
            // 1.85·hf/Q. Example: losses 2 and -1 with hf/Q of 4 and 2 give -1/(1.85×6) ≈ -0.09.
            return -1.0 * SumHf / (1.85 * SumHfPerQ);
        }

        public void ComputeDeltaQ()
        {
            DeltaQ = CalculateDeltaQ();
        }

        /// <summary>
        /// Applies only this loop's DeltaQ. HardyCross.Solve2 instead uses ComputeDeltaQ with its
        /// own update, which also counts loops that share a line.
        /// </summary>
        public void UpdateCorrectQ()
        {
            DeltaQ = CalculateDeltaQ();

            foreach (PipeLine aPipeLine in Lines)
            {
                aPipeLine.CorrectQ = aPipeLine.Q + DeltaQ;
            }

        }

        /// <summary>
        /// Check whether the loop has already converge
        /// if it is not converge, continue the iteration.
        /// </summary>
        /// <returns></returns>
        public Boolean IsUnbalanced(Double maxUnbal)
        {
            foreach (PipeLine aPipeLine in Lines)
            {
                // A line exactly at maxUnbal counts as balanced.
                if (aPipeLine.Diff > maxUnbal)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keys each line by its ordered node pair and appends (LoopIndex, LineIndex), so a line
        /// shared by several loops collects one position per loop.
        /// </summary>
        public void UpdateLineLoopRelation(Dictionary<LineNodes, List<LinePosition>> relation, int LoopIndex)
        {
            for (int LineIndex = 0; LineIndex < Lines.Count; LineIndex++)
            {
                LineNodes LineKey = Lines[LineIndex].Nodes.Ordered();
                LinePosition MyPosition = new LinePosition(LoopIndex, LineIndex);

                if (relation.ContainsKey(LineKey))
                {
                    if (!relation[LineKey].Contains(MyPosition))
                    {
                        relation[LineKey].Add(MyPosition);
                    }
                }
                else
                {
                    relation.Add(LineKey, new List<LinePosition>() { MyPosition });
                }
            }
        }

    }
}
