/*
 * Pairs a loop index with a line index, so an entry in the line-to-loop map can reach that loop's
 * line.
 */
namespace DALSARIO.LoopWin.Engine.BasicCal
{
    internal class LinePosition
    {
        public int LoopIndex
        {
            get;
            set;
        }

        public int LineIndex
        {
            get;
            set;
        }

        public LinePosition(int LoopIndex, int LineIndex)
        {
            this.LoopIndex = LoopIndex;
            this.LineIndex = LineIndex;
        }
    }
}
