using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Result.Volume;
using System.Linq;

namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// Bundles every calculation result of a project; each member is a Result wrapper, and the
    /// interface raises PropertyChanged so views can follow results being replaced.
    /// </summary>
    public interface IEW3DResults : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Contains Dtm cross section data from sliced dtm by direction line. Associate with <see cref="CutSection"/>.
        /// </summary>
        Result<IDtmResult> DtmCutFill { get; set; }

        /// <summary>
        /// Contains non-rounded data to adjust existing design data. Associate with <see cref="GridCutFill"/>.
        /// </summary>
        Result<Result.CutSections> CutSection { get; set; }

        /// <summary>
        /// Contains auto rounding data to adjust existing design data. Associate with <see cref="CutSection"/>
        /// </summary>
        Result<SnapRoundedData> SnapRounded { get; set; }

        /// <summary>
        /// Contains data of calculated slope data. Follow <see cref="CutSection"/>
        /// </summary>
        Result<Slopes> Slopes { get; set; }

        /// <summary>
        /// Contains grid calculation result <see cref="GridResult"/>
        /// </summary>
        Result<GridResult> GridCutFill { get; set; }

        /// <summary>
        /// Contains digital elevation model
        /// </summary>
        Result<DEMResults> DEM { get; set; }
    }
}
