/*
 * Sewer-network import parameters adding nothing to the inherited network import settings.
 */
using DALSARIO.Networks.Parameters;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class SewNetImportParameters : NetworkImportParameters
    {

        public SewNetImportParameters()
        {
        }
    }


}
