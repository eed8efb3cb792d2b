using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.RenviTra.Engine.Superelevation
{
    /// <summary>
    /// List of possible superelevation type
    /// </summary>
    public enum SuperEType
                {
                    /// <summary>
                    /// Normal crown
                    /// </summary>
                    [Description("Normal Crown")]
                    NC,
                    /// <summary>
                    /// Level crown
                    /// </summary>
                    [Description("Level Crown")]
                    LC,
                    /// <summary>
                    /// Reverse crown
                    /// </summary>
                    [Description("Reverse Crown")]
                    RC,
                    /// <summary>
                    /// Full superelevation
                    /// </summary>
                    [Description("Full SuperElevation")]
                    FullSuperE,
                    /// <summary>
                    /// Partial crown
                    /// </summary>
                    [Description("Partial Crown")]
                    PartialCrown,

                    /// <summary>
                    /// Partial superelevation 
                    /// </summary>
                    [Description("Partial SuperElevation")]
                    PartialSuperE
                }
}
