using DALSARIO.Parameters;
using System.Collections.Generic;
using System.Windows.Forms;
using Syncfusion.WinForms.DataGrid;

namespace DALSARIO.OutputBase.Presenter
{
    /// <summary>
    /// U is the layer key and T the layer detail; row order in the grid follows the enumeration
    /// order of the Layers dictionary.
    /// </summary>
    public abstract class DetailingLayerPresenter<U, T> : IDetailingLayerPresenter<U, T>
        where U : struct
        where T : DetailLayer
    {
        #region Properties
        /// <summary>
        /// Sf Spread that shows properties of layers
        /// </summary>
        public SfDataGrid Spread_sf { get; private set; }
        /// <summary>
        /// System containing layers and their related details
        /// </summary>
        public UserControl Control { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for DetailingLayerPresenter class
        /// </summary>
        /// <param name="layers">System layers with their related details</param>
        /// <param name="control">System containing layers and their related details</param>
        /// <param name="sfSpread">Sf Spread that shows properties of layers</param>
        protected DetailingLayerPresenter(Dictionary<U, T> layers, UserControl control, SfDataGrid sfSpread)
        {
            Spread_sf = sfSpread;
            Layers = layers;
            Control = control;
        }
        /// <summary>
        /// Constructor for DetailingLayerPresenter class
        /// </summary>
        /// <param name="layers">System layers with their related details</param>
        /// <param name="sfSpread">Sf Spread that shows properties of layers</param>
        protected DetailingLayerPresenter(Dictionary<U, T> layers, SfDataGrid sfSpread)
        {
            // This overload leaves Control null.
            Spread_sf = sfSpread;
            Layers = layers;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads into spread from layers
        /// </summary>
        public void Load()
        {
            // Reloads from the current Layers, so subclasses refresh the grid by overriding the
            // argument form.
            Load(Layers);
        }
        /// <summary>
        /// Loads into spread from layers using an argument
        /// </summary>
        /// <param name="layers">System layers with their related details</param>
        public virtual void Load(Dictionary<U, T> layers)
        {
            // Overrides must call this first so Layers points at the same dictionary the grid is
            // bound to.
            Layers = layers;
        }
        #endregion

        #region Abstract
        public abstract void Save();
        #endregion

        #region Properties
        /// <summary>
        /// System layers with their related details
        /// </summary>
        public Dictionary<U, T> Layers { get; protected set; }
        #endregion
    }
}
