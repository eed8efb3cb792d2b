/*
 * Balances flows in a network of pipe loops by the Hardy Cross method. The constructor checks that
 * each loop's lines chain head to tail. It then builds lineLoopRelation, which maps each
 * undirected line to every loop and line slot that holds it. Solve2 repeats three steps: copy
 * CorrectQ into Q, let every loop compute its DeltaQ, then set each line's CorrectQ to Q plus the
 * signed DeltaQ of every loop sharing that line. It stops when no line changes by more than the
 * tolerance, or after 500 passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.LoopWin.Engine.ConnectionAnalysis;

namespace DALSARIO.LoopWin.Engine.BasicCal
{
    class HardyCross
    {
        /// <summary>
        /// A loop's index in this list is the LoopIndex stored in every LinePosition, so the list
        /// must not be reordered or edited after construction.
        /// </summary>
        private List<Loop> m_Loops;
        private const int MaxIteration = 500;

        #region Constructor
        /// <summary>
        /// Continuity is checked before the relation is built, so a broken loop throws
        /// HardyCrossException and no object is made; an empty loop fails earlier, at Lines[0].
        /// </summary>
        public HardyCross(List<Loop> Loops)
        {
            m_Loops = Loops;
            CheckForContinuity(m_Loops);
            lineLoopRelation = new Dictionary<LineNodes, List<LinePosition>>();
            SetupLineLoopRelation();
        }

        private void CheckForContinuity(List<Loop> loops)
        {
            loops.ForEach(CheckForContinuity);
        }

        private void CheckForContinuity(Loop loop)
        {
            Dictionary<int, bool> firstNodeSlot = new Dictionary<int, bool>();
            Dictionary<int, bool> secondNodeSlot = new Dictionary<int, bool>();
            PipeLine firstPipeLine = loop.Lines[0];
            firstNodeSlot.Add(firstPipeLine.Nodes.Node1, true);
            secondNodeSlot.Add(firstPipeLine.Nodes.Node2, true);
            CheckForContinuity(loop.Lines, firstNodeSlot, secondNodeSlot, firstPipeLine.Nodes.Node2);
        }

        /// <summary>
        /// Finds the first line whose Node1 is startNode and recurses from its Node2, stopping once
        /// it meets a start node already seen. For lines (1,2),(2,3),(3,1) it visits (2,3), then
        /// (3,1), then finds (1,2) again and returns. Every line must point the same way round the
        /// loop: storing (2,3) as (3,2) leaves node 2 with no outgoing line, and the walk throws. A
        /// repeated end node makes Dictionary.Add throw.
        /// </summary>
        private void CheckForContinuity(List<PipeLine> pipeLines, Dictionary<int, bool> firstNodeSlot, Dictionary<int, bool> secondNodeSlot, int startNode)
        {
            if (!pipeLines.Exists(row => row.Nodes.Node1 == startNode))
            {
                throw new HardyCrossException("Pipe line not continuous");
            }

            var pipeLine = pipeLines.Find(row => row.Nodes.Node1 == startNode);

            if (firstNodeSlot.ContainsKey(pipeLine.Nodes.Node1))
            {
                return;
            }

            firstNodeSlot.Add(pipeLine.Nodes.Node1, true);
            secondNodeSlot.Add(pipeLine.Nodes.Node2, true);

            CheckForContinuity(pipeLines, firstNodeSlot, secondNodeSlot, pipeLine.Nodes.Node2);
        }
        #endregion

        #region Setting up relationship between line and loop

        #region Variables
        /// <summary>
        /// Keys are ordered node pairs, so a line stored as (5,2) in one loop and (2,5) in another
        /// shares one entry. Keys match by value through LineNodes' Equals and GetHashCode.
        /// </summary>
        private Dictionary<LineNodes, List<LinePosition>> lineLoopRelation;
        #endregion

        #region Procedures
        private void SetupLineLoopRelation()
        {
            // Loop.UpdateLineLoopRelation only appends positions, so clearing first keeps a
            // repeated call from duplicating them.
            lineLoopRelation.Clear();

            Int32 LoopCount = m_Loops.Count;
            for (Int32 LoopIndex = 0; LoopIndex < LoopCount; LoopIndex++)
            {
                m_Loops[LoopIndex].UpdateLineLoopRelation(lineLoopRelation, LoopIndex);
            }
        }

        #endregion

        #endregion

        #region Solution related procedures

        private static bool IsUnbalanced(List<Loop> mLoops, Double maxUnbal)
        {
            return mLoops.Any(loop => loop.IsUnbalanced(maxUnbal));
        }

        /// <summary>
        /// Returns true only if the loop ended before the counter reached MaxIteration, so a pass
        /// that balances on exactly the 500th iteration still returns false. On return, CorrectQ
        /// holds the newest flows and Q holds those of the previous pass.
        /// </summary>
        public bool Solve2(Double maxUnbal)
        {
            int iterationCount = 0;

            // Every loop's DeltaQ is computed before any CorrectQ changes, so all corrections in
            // one pass come from the same Q snapshot. On the first pass the copy into Q changes
            // nothing, because PipeLine's constructor sets CorrectQ to Q.
            do
            {
                //Update Q to CorrectQ
                m_Loops.ForEach(loop => loop.Lines.ForEach(line => line.Q = line.CorrectQ));

                //ComputeDeltaQ
                m_Loops.ForEach(loop => loop.ComputeDeltaQ());

                //UpdateCorrectQ
                UpdateCorrectQ();

                iterationCount++;

            } while (IsUnbalanced(m_Loops, maxUnbal) && iterationCount < MaxIteration);

            if (iterationCount < MaxIteration)
            {
                return true; // completed
            }
            else
            {
                return false; // did not complete
            }

        }

        public bool Solve(Double maxUnbal)
        {
            return Solve2(maxUnbal);
        }

        /// <summary>
        /// A line shared by two loops is visited once per loop, and each copy gets the same net
        /// correction in its own direction. Example: line (2,5) in loop A with DeltaQ 0.3, stored
        /// as (5,2) in loop B with DeltaQ 0.1, gets Q + 0.2 in A and Q - 0.2 in B.
        /// </summary>
        private void UpdateCorrectQ()
        {
            Int32 LoopCount = m_Loops.Count;

            for (Int32 LoopIndex = 0; LoopIndex < LoopCount; LoopIndex++)
            {
                foreach (PipeLine aPipeLine in m_Loops[LoopIndex].Lines)
                {
                    LineNodes LineKey = aPipeLine.Nodes.Ordered();

                    List<LinePosition> LoopList = lineLoopRelation[LineKey];

                    Double SumDeltaQ = GetSumDeltaQ(aPipeLine, LoopList);

                    aPipeLine.CorrectQ = aPipeLine.Q + SumDeltaQ;
                }
            }
        }

        /// <summary>
        /// Treats a pair and its reverse as the same line; XOR ignores order, so both orientations
        /// also hash alike.
        /// </summary>
        private class PipeLineEquality : IEqualityComparer<PipeLine>
        {
            public bool Equals(PipeLine x, PipeLine y)
            {
                if (x.Nodes.Node1 == y.Nodes.Node1 && x.Nodes.Node2 == y.Nodes.Node2)
                {
                    return true;
                }
                else
                {
                    if (x.Nodes.Node1 == y.Nodes.Node2 && x.Nodes.Node2 == y.Nodes.Node1)
                    {
                        return true;
                    };
                }

                return false;
            }

            public int GetHashCode(PipeLine obj)
            {
                return obj.Nodes.Node1.GetHashCode() ^ obj.Nodes.Node2.GetHashCode();
            }
        }

        /// <summary>
        /// For each undirected line met for the first time, copies the CorrectQ of its first
        /// recorded position to every other position. The value is negated when a copy's Node1
        /// differs from the first copy's, so all copies carry one flow.
        /// </summary>
        private void StandardizeShareLines()
        {
            //check for sharing lines
            //set the share lines to be the same
            List<PipeLine> pipeLines = new List<PipeLine>();
            for (int LoopIndex = 0; LoopIndex < m_Loops.Count; LoopIndex++)
            {
                foreach (PipeLine aPipeLine in m_Loops[LoopIndex].Lines)
                {
                    if (!pipeLines.Contains(aPipeLine, new PipeLineEquality()))
                    {
                        pipeLines.Add(aPipeLine);

                        LineNodes aLineNode = aPipeLine.Nodes.Ordered();

                        List<LinePosition> aLoopList = lineLoopRelation[aLineNode];

                        if (aLoopList.Count > 1)
                        {
                            PipeLine FirstLineEncountered = m_Loops[aLoopList[0].LoopIndex].Lines[aLoopList[0].LineIndex];
                            Double FirstCorrectQ = FirstLineEncountered.CorrectQ;

                            for (int index = 1; index < aLoopList.Count; index++)
                            {
                                PipeLine aPipeLine1 = m_Loops[aLoopList[index].LoopIndex].Lines[aLoopList[index].LineIndex];

                                if (FirstLineEncountered.Nodes.Node1 == aPipeLine1.Nodes.Node1)
                                {
                                    Double errorValue = Math.Abs(aPipeLine1.CorrectQ - FirstCorrectQ);
                                    aPipeLine1.CorrectQ = FirstCorrectQ;
                                }
                                else
                                {
                                    Double errorValue = Math.Abs(aPipeLine1.CorrectQ + FirstCorrectQ);
                                    aPipeLine1.CorrectQ = -FirstCorrectQ;
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Adds a loop's DeltaQ when that loop's copy runs the same way as line and subtracts it
        /// when reversed. A position that points at a line with other nodes throws.
        /// </summary>
        private Double GetSumDeltaQ(PipeLine line, List<LinePosition> LoopList)
        {
            Double result = 0;

            foreach (LinePosition aLinePosition in LoopList)
            {
                Loop theLoop  = m_Loops[aLinePosition.LoopIndex];
                PipeLine thePipeline = theLoop.Lines[aLinePosition.LineIndex];

                if (thePipeline.Nodes.Node1 == line.Nodes.Node1 && thePipeline.Nodes.Node2 == line.Nodes.Node2)
                {
                    result += theLoop.DeltaQ;
                }
                else if (thePipeline.Nodes.Node1 == line.Nodes.Node2 && thePipeline.Nodes.Node2 == line.Nodes.Node1)
                {
                    result -= theLoop.DeltaQ;
                }
                else
                {
                    throw new Exception("line position ");
                }

            }

            return result;
        }

        #endregion

        #region All about Correcting Q

        /// <summary>
        /// Copies CorrectQ into Q for each line, then adds the DeltaQ of every other loop holding
        /// that line, using the same sign rule as GetSumDeltaQ.
        /// </summary>
        private void CorrectQToQ()
        {
            Int32 LoopCount = m_Loops.Count;

            for (Int32 LoopIndex = 0; LoopIndex < LoopCount; LoopIndex++)
            {
                foreach (PipeLine aPipeLine in m_Loops[LoopIndex].Lines)
                {
                    LineNodes LineKey = aPipeLine.Nodes.Ordered();

                    List<LinePosition> LoopList = lineLoopRelation[LineKey];

                    aPipeLine.CorrectQToQ();

                    foreach (var item in LoopList)
                    {
                        if (item.LoopIndex != LoopIndex)
                        {
                            PipeLine thePipeLine = m_Loops[item.LoopIndex].Lines[item.LineIndex];
                            Loop theLoop = m_Loops[item.LoopIndex];
                            if (thePipeLine.Nodes.Node1 == aPipeLine.Nodes.Node1 &&
                                thePipeLine.Nodes.Node2 == aPipeLine.Nodes.Node2)
                            {
                                aPipeLine.AdjustQDueToOtherLoop(theLoop.DeltaQ);
                            }
                            else if (thePipeLine.Nodes.Node1 == aPipeLine.Nodes.Node2 &&
                                thePipeLine.Nodes.Node2 == aPipeLine.Nodes.Node1)
                            {
                                aPipeLine.AdjustQDueToOtherLoop(-1.0 * theLoop.DeltaQ);
                            }
                            else
                            {
                                throw new Exception("line position ");
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
