using DALSARIO.Networks.Data;
using System.Collections.Generic;

namespace DALSARIO.Networks.Parameters
{
    /// <summary>
    /// Input parameters: the input limits and the running networks to choose from.
    /// </summary>
    public interface IInputParams
    {
        IInputLimit InputLimit { get; }

        IEnumerable<IRunningNetwork> RunningNetworks { get; }
    }
}
