/*
 * Lets an object be resized by a single uniform scale factor.
 */
namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    public interface IScaleObject
    {
        void Scale(double scaleFactor);
    }
}
