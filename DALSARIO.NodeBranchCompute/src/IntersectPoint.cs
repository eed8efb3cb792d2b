/*
 * Records where a side branch crosses a main branch as two fractions of length, Pos1 on the main
 * branch and Pos2 on the side branch, stored without clamping.
 */
namespace DALSARIO.NodeBranchCompute
{
    public class IntersectPoint : IIntersectionInfo
    {
        public double Pos1 { get; set; }

        public double Pos2 { get; set; }

        public IntersectPoint(double pos1, double pos2)
        {
            Pos1 = pos1;
            Pos2 = pos2;
        }
    }
}
