/*
 * Plain data holders for drain-route figures: lengths, velocities, node counts and lists of string
 * marks. None of them has logic, so what the values mean is set by the code that fills them.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Project
{
    public class Node1
    {
        public double totalLength { get; set; }

        public double totalVelocity { get; set; }

        /// <summary>
        /// Declared as double, while DrainData.nodeCount is an int.
        /// </summary>
        public double totalNodeCount { get; set; }

        public List<string> markRoute { get; set; }
    }

    public class Node2
    {
        public double totalLength { get; set; }

        public double averageVelocity { get; set; }

        public List<string> markRoute { get; set; }

        public double peakFlow { get; set; }
    }

    public class DrainData
    {
        public double Length { get; set; }

        public double velocity { get; set; }

        public int nodeCount { get; set; }

        public List<string> startNodeMark { get; set; }
    }
}
