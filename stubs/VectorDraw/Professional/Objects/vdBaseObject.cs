// Stand-in for VectorDraw's common base of document objects and their property groups
// (VectorDraw.Professional.vdObjects.vdBaseObject): callers only key dictionaries by it, holding
// figures and fill settings alike. Own code written from the callers.
namespace VectorDraw.Professional.vdObjects
{
    public abstract class vdBaseObject
    {
    }
}
