/*
 * Serializable Manning coefficient: names its composite equation, gives a value per drain, and
 * accepts one uniform value.
 */
using DALSARIO.Utilities.Interface;
using DALSARIO.Dranet.DranetEngine.DrainInfo;

namespace DALSARIO.Dranet.DranetEngine.Materials
{
    public interface IManningCoefficient : IMESSerialize
    {
        CompositeManningEq Equation { get; }
        double Value(Drain drain);
        void SetUniformValue(double value);
    }

}
