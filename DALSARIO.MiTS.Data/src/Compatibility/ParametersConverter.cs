/*
 * Migrates one legacy Parameter object into the combined Parameters set by passing it to each
 * network module's own converter, and each converter fills its matching section of param.
 */
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Data.Compatibility;

using Parameter = DALSARIO.Parameters.Parameter;

public class ParametersConverter
{
    /// <summary>
    /// A fresh converter is created for each module on every call; old is read by all six
    /// converters, while each one writes only to its own section of param.
    /// </summary>
    public void Convert(Parameter old, Parameters.Parameters param)
    {
        new DALSARIO.Road.Data.Compatibility.ParametersConverter().Convert(old,param.Road);
        new DALSARIO.EW3D.Data.Compatibility.ParametersConverter().Convert(old,param.Earthworks);

        new DALSARIO.DraNet.Data.Compatibility.ParametersConverter().Convert(old,param.Drainage);
        new DALSARIO.LoopWin.Data.Compatibility.ParametersConverter().Convert(old,param.LoopWin);
        new DALSARIO.SewNet.Data.Compatibility.ParametersConverter().Convert(old,param.SewNet);
        new DALSARIO.PondCAD.Data.Compatibility.ParametersConverter().Convert(old,param.PondCAD);
    }
}
