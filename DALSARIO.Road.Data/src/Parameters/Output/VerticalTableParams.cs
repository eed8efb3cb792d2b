using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters.Road;

namespace DALSARIO.Road.Data.Parameters.Output
{
    /// <summary>
    /// Edits specific for the Road model's layer coloured table.
    /// </summary>
    /// <remarks>
    /// The column set behaviour of columns is fixed for this model, changing the layer coloured may
    /// cause tables to fail to draw.
    /// </remarks>
    public class VerticalTableParams : TableParams<LongSectDetailLayers.TableEntry>
    {
        /// <summary>
        /// This is fixed to the long-section table entries; see the remarks above.
        /// </summary>
        public VerticalTableParams() { }
    }
}
