/*
 * How SSR is computed: from PSD (0), from 70% of QPre (1) or from 70% of PSD (2), as the
 * Description attributes state.
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum OSDSwinburneSSRComputation 
    {
        [Description("Use PSD computed using Formula 19.1") ] UsePSD = 0, 
        [Description("Use 70% of QPre")] UseQPre = 1,
        [Description("Use 70% of PSD") ] Use70PSD = 2
    }


}
