/*
 * Signals a failed graph step, such as Edge.GetNextNode given a vertex that is not an endpoint.
 */
using System;

namespace DALSARIO.GraphAlgorithm
{
    public class CycleBaseAlgoException : Exception
    {
        public CycleBaseAlgoException() : base()
        { 
        }
    }
}
