/*
 * Declares a converter that adds nothing to LookupConverter's behaviour.
 */
using DALSARIO.Library;
using DALSARIO.MiTS.Common.UI.SF.DefaultResources;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class InputToolConverter : LookupConverter
    {
    }
    
}
