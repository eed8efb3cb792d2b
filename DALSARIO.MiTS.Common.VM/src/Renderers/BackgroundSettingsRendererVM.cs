/*
 * Exposes a LayoutSettings object's background colour and snap mode as bindable properties,
 * passing every read and write straight through to that object rather than keeping copies.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
    public class BackgroundSettingsRendererVM
        : RendererVMBase
    {
        public LayoutSettings Data { get; }

        public BackgroundSettingsRendererVM(LayoutSettings backgroundColor, RenderCollection collection)
            : base(collection)
        {
            Data = backgroundColor;
            // Raised only after the assignment, so listeners that react by reading Data see the
            // new settings object.
            RaisePropertyChanged(nameof(Data));
        }

        [Delegator(nameof(Data),nameof(Data.Color))]
        public System.Windows.Media.Color BackgroundColor
        {
            get => Data.Color;
            set => Data.Color = value;
        }

        [Delegator(nameof(Data), nameof(Data.SnapMode))]
        public VectorDraw.Geometry.OsnapMode SnapMode
        {
            // Both casts convert by numeric value, not by name, so the two snap-mode enums must
            // keep matching underlying values for modes to round-trip correctly.
            get => (VectorDraw.Geometry.OsnapMode)Data.SnapMode;
            set => Data.SnapMode = (global::DALSARIO.MiTS.Common.Data.DataStructures.OnSnapMode)value;
        }
        
        /// <summary>
        /// Changes only settings such as colour and snap mode and draws no layers of its own.
        /// </summary>
        public override IEnumerable<ILayer> Layers
        {
            get
            {
                yield break;
            }
        }
    }
}
