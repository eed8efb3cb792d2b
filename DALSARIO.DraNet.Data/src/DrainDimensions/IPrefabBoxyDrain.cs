/*
 * Exposes the overall width and height of a prefabricated box-shaped drain, both read-only.
 */
namespace DALSARIO.DraNet.Data.DrainDimensions
{
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Library.Serialization;

    public interface IPrefabBoxyDrain
    {
        double TotalWidth { get; }
        double Height { get; }
    }
}
