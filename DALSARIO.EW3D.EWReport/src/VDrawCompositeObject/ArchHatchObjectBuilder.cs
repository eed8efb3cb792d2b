/*
 * Collects slope layers and passes them to a new ArcHatchCustomObjects on Build. The same list
 * instance is handed over, so calling ClearElements after Build also empties the built object's
 * SlopeLayers.
 */
using System.Collections.Generic;

using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport.VDrawCompositeObject
{
    public class ArchHatchObjectBuilder
    {
        private List<ArcSingleLayerObject> _arcObjects = new List<ArcSingleLayerObject>();

        public ArcHatchCustomObjects Build(vdDocument doc)
        {
            return new ArcHatchCustomObjects(_arcObjects, doc);
        }

        public void AddElement(ArcSingleLayerObject singleArc)
        {
            _arcObjects.Add(singleArc);
        }

        public void ClearElements()
        {
            _arcObjects.Clear();
        }
    }
}
