/*
 * Gives DraNet its own import parameter type, adding nothing to NetworkImportParameters.
 */
using DALSARIO.Networks.Parameters;

namespace DALSARIO.DraNet.Data.Parameters;

public class DraNetImportParameters : NetworkImportParameters
{
}
