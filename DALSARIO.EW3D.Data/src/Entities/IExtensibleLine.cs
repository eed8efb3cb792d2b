/*
 * Line contract offering in-place reversal and extension by a given length.
 */
namespace DALSARIO.EW3D.Data.Entities
{
    public interface IExtensibleLine
    {
        void Reverse();

        void Extend(double dLength);
    }
}
