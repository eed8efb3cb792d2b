/*
 * Describes one table cell of the textual report: its row and column, inner padding, background
 * colour and content items.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    /// <summary>
    /// Four float margins; the parameterless constructor sets all to 0 and the single-value one
    /// copies its value to every side.
    /// </summary>
    public class Padding
    {
        public float Left { get; set;  }
        public float Right { get; set;  }
        public float Top { get; set;  }
        public float Bottom { get; set;  }
        public Padding():this(0)
        {
        }
        public Padding(float all) : this(all, all, all, all)
        {
        }

        public Padding(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }
    }
    public class Cell
    {
        public int Row { get; set; }
        public int Column { get; set; }
        public Padding Padding { get; set; } 
        
        public IList<Content> Content { get; set; }

        public Color Background { get; set; } = Color.Transparent;

        /// <summary>
        /// The params array is copied into a new list, so later edits to the array do not reach the
        /// cell.
        /// </summary>
        public Cell(int row, int col, params Content[] content)
        {
            Row = row;
            Column = col;
            Content = new List<Content>(content);
            Padding = new Padding();
        }
    }
}
