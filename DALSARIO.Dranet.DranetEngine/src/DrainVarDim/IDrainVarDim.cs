/*
 * A drain dimension set exposes FreeBoard and MinH, plus Area and Perimeter methods, each with an
 * M-suffixed variant.
 */
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public interface IDrainVarDim
    {
        double FreeBoard { get;}
        double Area();
        double AreaM2();
        double Perimeter();
        double PerimeterM();
        double MinH { get; }
    }
}
