/*
 * Alignment labels use either chainage (0) or station (1) format.
 */
namespace DALSARIO.Parameters.Road
{
    public enum AlignmentLabelFormat { Chainage = 0, Station } ;
}
