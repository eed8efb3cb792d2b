/*
 * Holds one public static string initialised to "Default". Because it is a plain field rather than
 * a constant, any code can reassign it.
 */
using DALSARIO.Networks.PropertyGrid;
using DALSARIO.Networks.SpreadInput;
using DALSARIO.Utilities;
using System.ComponentModel.DataAnnotations;
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Networks.Menu;

namespace DALSARIO.Networks.Parameters
{
    public static class RunningNetworkInfo
    {
        public static string DefaultName = "Default";
    }
}
