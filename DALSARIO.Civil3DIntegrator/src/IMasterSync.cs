/*
 * Runs a whole project sync with given settings, returning a success flag and the collected
 * verification messages.
 */
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.MiTS.Data;
using System.Collections.Generic;

namespace DALSARIO.Civil3DIntegrator
{
    public interface IMasterSync
    {
        (bool result, List<VerificationOutput> outputMsgs) Execute(Project project, ParamSettings paramSettings);
    }
}
