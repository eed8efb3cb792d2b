/*
 * Holds one pipe's nodes, size, Hazen-Williams coefficient and two flows: Q, the current flow, and
 * CorrectQ, the flow after the latest correction, which starts equal to Q.
 */
using System;

namespace DALSARIO.LoopWin.Engine.BasicCal
{
    internal class PipeLine
    {
        public String Mark { set; get; }
        public LineNodes Nodes { get; set; }

        /// <summary>
        /// flow rate
        /// </summary>
        public Double Q { get; set; }
        public Double D { get; set; }
        public Double L { get; set; }
        public Double C { get; set; }
        
        public Double CorrectQ { set; get; }
        
        public PipeLine(LineNodes Nodes, Double Q, Double D, Double L, Double C)
        {
            this.Nodes = Nodes;
            this.Q = Q;
            this.D = D;
            this.L = L;
            this.C = C;
            this.CorrectQ = Q;
        }

        public void ComputeHeadLoss(out Double hf, out Double hfPerQ)
        {
            if (Q == 0)
            {
                hf = 0;
                hfPerQ = 0;
                return;
            }

            // Raising a negative base to 1.85 gives NaN, so the loss is computed on |Q| and then
            // given Q's sign; hfPerQ stays positive.
            hf = Math.Sign(Q) * HazenWilliam.hf(Math.Abs(Q), C, L, D);
            hfPerQ = Math.Abs(hf / Q);
        }

        /// <summary>
        /// Relative change from Q to CorrectQ, so Q 2 and CorrectQ 1.9 give 0.05; below |Q| 0.01 it
        /// is absolute, so 0.005 to 0.004 gives 0.001.
        /// </summary>
        public Double Diff
        {
            get
            {
                if (Math.Abs(Q) < .01)//this is to deal with the 0 Q problem in solving the pipe design problem. Q can return correctly zero. 
                {
                    return Math.Abs(Q - CorrectQ);
                }
                else
                {
                    return Math.Abs((Q - CorrectQ) / Q);
                }                
            }
        }

        public void CorrectQToQ()
        {
            Q = CorrectQ;
        }

        public void AdjustQDueToOtherLoop(Double DeltaQFromOtherLoop)
        {
            Q += DeltaQFromOtherLoop;
        }
    }
}
