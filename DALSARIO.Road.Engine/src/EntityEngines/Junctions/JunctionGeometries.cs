using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DALSARIO.Road.Engine.EntityEngines.Junctions
{
    /// <summary>
    /// The elements of one side of a junction, from the road centre outwards.
    /// </summary>
    public class JunctionGeometries : ReadOnlyCollection<JunctionGeometryElement>
    {
        public JunctionGeometries(IList<JunctionGeometryElement> elements) : base(elements)
        {
        }
    }
}
