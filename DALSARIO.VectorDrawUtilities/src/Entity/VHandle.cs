/*
 * Holds a VectorDraw handle read-only, and only code in the same assembly can create one.
 */
using DALSARIO.VectorDrawUtilities.Interface;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public class VHandle
    {
        internal VHandle(vdHandle handle)
        {
            this.Handle = handle;
        }

        public vdHandle Handle { get; }
    }
}
