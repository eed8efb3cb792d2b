/*
 * Holds a box size with a highest and lowest Z; ZDiff returns MaxZ minus MinZ, negative when MinZ
 * is larger.
 */
namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
    public struct BoxShapeStruct
    {
        public BoxShapeStruct(double boxSize, double maxZ, double minZ)
        {
            BoxSize = boxSize;
            MaxZ = maxZ;
            MinZ = minZ;
        }

        public double BoxSize;

        public double MaxZ;

        public double MinZ;

        public double ZDiff()
        {
            return MaxZ - MinZ;
        }
    }
}
