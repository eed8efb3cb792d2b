/*
 * Holds plain layout values: Spacing keeps four side distances, and Border keeps a thickness, a
 * color value and an on/off flag for each edge, which are read and set through indexers.
 */
namespace DALSARIO.VectorDrawUtilities.Entity
{
    public class Spacing
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }

    public class Border
    {
        public enum Edge
        {
            Left,
            Top,
            Right,
            Bottom
        }

        /// <summary>
        /// One bit per Edge, with the enum's values 0 to 3 used as the bit indexes.
        /// </summary>
        System.Collections.BitArray edges = new System.Collections.BitArray(4);

        public double Thickness { get; set; }
        public double Color { get; set; }

        public bool this[Edge edge]
        {
            get
            {
                return edges[(int)edge];
            }
            set
            {
                edges[(int)edge] = value;
            }
        }

        /// <summary>
        /// This indexer is set-only and gives each listed edge the same value.
        /// </summary>
        public bool this[params Edge[] edges]
        {
            set
            {
                foreach (var edge in edges) this.edges[(int)edge] = value;
            }
        }
    }
}
