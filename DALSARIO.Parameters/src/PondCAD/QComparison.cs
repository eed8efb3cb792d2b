/*
 * Which Qpre comparison applies: UseQpre100 (0) or UseQpre70 (1).
 */
namespace DALSARIO.Parameters.PondCAD
{
    public enum QComparison { UseQpre100 = 0, UseQpre70 = 1, }
}
