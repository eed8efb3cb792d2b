using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters.Road;

namespace DALSARIO.Road.Data.Parameters.Output
{
    /// <summary>
    /// Edits specific for the Road model's layer coloured table.
    /// </summary>
    public class OutlineTableParams : TableParams<TableLayerEnum>
    {
        /// <summary>
        /// The table columns are keyed by TableLayerEnum.
        /// </summary>
        public OutlineTableParams() { }
    }
}
