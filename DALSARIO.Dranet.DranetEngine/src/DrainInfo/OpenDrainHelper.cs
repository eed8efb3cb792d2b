using DALSARIO.Parameters.DraNet.Drain;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    /// <summary>
    /// Works on a drain by temporarily moving its end-node invert level and, for capacity, its
    /// gradient, then putting both back before every return; callers see the drain unchanged only
    /// if every exit path restores them.
    /// </summary>
    class OpenDrainHelper<T> where T : Drain, IOpenEndDrain
    {
        #region ictor, fields,props

        public T Drain { get; }
        public OpenDrainHelper(T drain)
        {
            this.Drain = drain;
        }
        #endregion
        /// <summary>
        /// The governing minimum depth is the larger of the two, since a drain must satisfy both
        /// the velocity and the capacity rule at once.
        /// </summary>
        public double MinHDueToConstraint(double gradient,double minVelocity, IOpenDrainIteration iteration)
        {
            var minHForVelocity = MinHDueToVelocity(gradient, minVelocity, iteration);
            var minHForCapacity = MinHDueToCapacity(gradient, iteration);
            return  System.Math.Max(minHForCapacity ,minHForVelocity);
        }
        double MinHDueToVelocity(double gradient, double minVelocity, IOpenDrainIteration iteration)
        {
            // It is required to have a numerical method to solve for this, because every time the drain height changes, 
            // Channel reference level may shift, which will again have effect on the depth of network. 

            // Simple cases by which, minimum height is independant of any variation. 
            if (Drain.FixGradient && Drain.Velocity(Drain.Gradient) > minVelocity)
                return Drain.MinH;


            // As the MinH can decrease to channel depth, channel position must remain intact. 
            var orgCInvertLevel = Drain.EndNodeIL.InvertLevel;


            // find boundaries for the height variation. 

            // first let channel invert = channel ground level - minh (minHDueToConstraint must eventually be equal to 
            // channel elevation - simulation invert level) Basically channel invert adjusts itself, to adjust itself to min height, whereas
            // min height does not mutate and remain intact.
            double lBound = Drain.EndNode.GroundLevel - Drain.MinH;

            // set the upper limit of the drain to minH
            Drain.EndNodeIL.InvertLevel = lBound;
            // update velocity
            var velocityBigH = Drain.Velocity(gradient);
            // if the velocity is more than constraint, there is no need for further calculation.
            if (minVelocity < velocityBigH)// check with upper bound of velocity 
            {
                // Restore the invert before returning so the probe leaves no trace on the drain.
                Drain.EndNodeIL.InvertLevel = orgCInvertLevel;
                // Returns MinH itself, because lBound was set to ground level minus MinH.
                return Drain.EndNode.GroundLevel - lBound;
            }

            // Set the lower limit of the drain, which is smaller than driving weir. 
            var hBound = Drain.EndNode.GroundLevel - iteration.H1Ratio * Drain.W1 - Drain.H2;
            Drain.EndNodeIL.InvertLevel = hBound;
            var vel = Drain.Velocity(gradient);
            // check with lower bound of velocity 
            if (minVelocity > vel)
            {
                // Even the deepest allowed section is too slow, so the depth at that bound is
                // returned as the best available.
                Drain.EndNodeIL.InvertLevel = orgCInvertLevel;
                return Drain.EndNode.GroundLevel - hBound;
            }

            // Bisection on the invert level between the MinH level and the weir-derived level,
            // stopping once the bracket is narrower than 0.00001 in the units of the levels; it
            // relies on lBound starting above hBound.
            for (; lBound - hBound > 0.00001;)// until there is minor difference between left edge and right edge 
            {
                // Find the middle point of the the boundary. 
                var middle = (lBound + hBound) / 2.0;
                // The depth being tried is ground level minus middle.
                Drain.EndNodeIL.InvertLevel = middle; // MinH= EndNodeGroundLevel-middle

                // if velocity ( middle MinH) is lower than constraint, then it is in the left side of h. so we shift boundary to left. 
                if (Drain.Velocity(gradient) < minVelocity)
                    lBound = middle;
                else
                    hBound = middle; // otherwise, shift it to right. 
            }

            // The result is taken from hBound, the side found to meet the velocity, not from the
            // midpoint.
            Drain.EndNodeIL.InvertLevel = orgCInvertLevel;
            return Drain.EndNode.GroundLevel - hBound;
        }
        double MinHDueToCapacity(double gradient, IOpenDrainIteration iteration)
        {
            // this is required to have numerical method for solveing this, because any changes to height changes
            // Channel reference level, in a way that  crossesection of drain remain constant. 

            // store necessary information
            var orgCInvertLevel = Drain.EndNodeIL.InvertLevel;
            // The gradient is changed below, so it must be saved and restored on every exit
            // together with the invert level.
            var orgGradient = Drain.Gradient;

            // set the gradient of the drain itself, equal to that of red (gradientdowntonextred)
            Drain.Gradient = gradient;

            // calculate and set the minimum depth of the drain according to gradient.  
            var minHDueToGradient = Drain.EndNode.GroundLevel - Drain.MinH;


            // Start from the shallowest section, MinH below ground level.
            Drain.EndNodeIL.InvertLevel = minHDueToGradient;

            //Check if the peak flow is lower than 100% capacity. 
            var drainCapacity = 1.0 * Drain.DrainCapacity;
            // A strict comparison: a peak flow exactly equal to capacity falls through to the
            // deeper search.
            if (Drain.PeakFlowM3s < drainCapacity)
            {
                // set the gradient back to original gradient of drain
                Drain.Gradient = orgGradient;
                // return the channel invert of the original profile, that 
                // is the channel invert of the profile created when the DownToNextRed Gradient change did set
                // the channel invert to a new value. 
                Drain.EndNodeIL.InvertLevel = orgCInvertLevel;

                // This equals MinH, because minHDueToGradient holds ground level minus MinH.
                return Drain.EndNode.GroundLevel - minHDueToGradient;
            }

            // upper limit 
            // make the height maximum as driving weir.
            var maxDrLevel = Drain.EndNode.GroundLevel - iteration.H1Ratio * Drain.W1 - Drain.H2;


            // find boundaries for the height. 
            double lBound = minHDueToGradient,// lower bound is the way of setting the drain to minimum. 
                hBound = maxDrLevel; // higher bound is to set the height to depth of driving weir. 

            // Test the deepest allowed section, H1Ratio times W1 plus H2 below ground level.
            Drain.EndNodeIL.InvertLevel = maxDrLevel;
            var peakFlowMaxDrLevel = 1.0 * Drain.DrainCapacity;

            // if the flow still exceeds the capacity, then no need to keep going.
            if (Drain.PeakFlowM3s > peakFlowMaxDrLevel)// check with upper bound of capacity 
            {
                Drain.Gradient = orgGradient;
                Drain.EndNodeIL.InvertLevel = orgCInvertLevel;
                // Capacity is still short at the deepest bound, so that depth is returned rather
                // than an unbounded one.
                return Drain.EndNode.GroundLevel - maxDrLevel;
            }

            // Bisection as in the velocity search; hBound always stays on the side where capacity
            // is at least the peak flow.
            for (; lBound - hBound > 0.00001;)// until there is minor difference between left edge and right edge 
            {
                // find middle point 
                double middle = (lBound + hBound) / 2.0;
                // assign MinH to middle
                Drain.EndNodeIL.InvertLevel = middle;
                //calculate flow peak
                var peakFlow = 1.0 * Drain.DrainCapacity;
                // if capacity is smaller than peak flow, then shift to left. 
                if (peakFlow < Drain.PeakFlowM3s)
                    lBound = middle;
                else // shift to right.
                    hBound = middle;
            }

            Drain.Gradient = orgGradient;
            Drain.EndNodeIL.InvertLevel = orgCInvertLevel;


            // Both gradient and invert are restored above, before this depth is returned.
            return Drain.EndNode.GroundLevel - hBound;
        }
    }
}
