/*
 * The origin and side length of an unoccupied square that ElementsContainer.GetEmptyRegions
 * reports.
 */
namespace DALSARIO.EW3D.Data.Volume
{
    public struct EmptyRegion
    {
        public decimal X { get; }
        public decimal Y { get; }
        public decimal Size { get; }

        public EmptyRegion(decimal x, decimal y, decimal size)
        {
            X = x;
            Y = y;
            Size = size;
        }
    }
}
