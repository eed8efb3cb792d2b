/*
 * Design parameter contract whose single method loads its default values.
 */
namespace DALSARIO.EW3D.Data.Parameters
{
    public interface IDesignParameter
    {
        void LoadDefaults();
    }
}
