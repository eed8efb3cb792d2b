/*
 * Presenter that binds a Syncfusion SfDataGrid to DetailLayer values keyed by a value-type key U,
 * with Load taking a dictionary, Save, and Layers for reading it back.
 */
using System.Collections.Generic;

using DALSARIO.Parameters;

using Syncfusion.WinForms.DataGrid;

namespace DALSARIO.OutputBase.Presenter
{
    public interface IDetailingLayerPresenter<U, T>
        where U : struct
        where T : DetailLayer
    {
        SfDataGrid Spread_sf { get; }

        void Save();

        void Load(Dictionary<U, T> layers);

        Dictionary<U, T> Layers { get; }
    }
}
