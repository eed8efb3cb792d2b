/*
 * Gives this application its own import settings type, with no members added.
 */
using DALSARIO.Networks.Parameters;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public class LoopWinImportParameters : NetworkImportParameters
    {
        public LoopWinImportParameters() { }
    }
}
