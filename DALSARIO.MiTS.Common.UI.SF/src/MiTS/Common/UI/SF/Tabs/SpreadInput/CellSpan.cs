/*
 * Holds a rectangular block of grid cells as top, left, bottom and right indices plus a flag
 * marking it as header. The values are set once in the constructor and can only be read
 * afterwards.
 */
using Syncfusion.UI.Xaml.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public class CellSpan
    {
        public bool IsHeader { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }



        /// <summary>
        /// Arguments come in top, left, bottom, right order, which differs from the order the
        /// properties are declared in.
        /// </summary>
        public CellSpan(int top, int left, int bottom, int right, bool isHeader)
        {
            IsHeader = isHeader;
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
