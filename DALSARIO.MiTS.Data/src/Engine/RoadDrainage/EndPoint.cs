/*
 * Abstract node where road drain parts meet. Each part registers itself with both of its ends,
 * which lets GetNext step from one part to the next.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data.Engine.RoadDrainage
{
    public abstract class EndPoint
    {
        private readonly ISet<RoadDrainPart> _neighbours = new HashSet<RoadDrainPart>();

        #region Constructors

        protected EndPoint()
        {
        }

        #endregion

        #region Public Properties

        public abstract double ChainageOnMinor { get; }

        #endregion

        #region Public Methods

        public void AddNeighbour(RoadDrainPart endPoint)
        {
            _neighbours.Add(endPoint);
        }

        /// <summary>
        /// With no previous part it returns the first neighbour, and throws if there is none.
        /// Otherwise it returns the first other neighbour, or null when previous is the only one.
        /// </summary>
        public RoadDrainPart GetNext(RoadDrainPart previous)
        {
            if (previous == null)
                return _neighbours.First();
            return _neighbours.FirstOrDefault(n => n != previous);
        }

        #endregion
    }
}
