/*
 * Adapts an earthworks (EW3D) input layer set so it can also be used through the MiTS common
 * input-layer interface. The constructor wraps each of the source's layers once in a new
 * ModuleLayer with the same "E" argument. It stores them in get-only properties, so the set of
 * wrappers cannot change after construction. Selection is not wrapped: it is taken from the shared
 * CommonLayers on every read, so adapters given the same CommonLayers report the same selection
 * layer.
 */
using System.Collections.Generic;
using DALSARIO.EW3D.Data.Parameters.Layers;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Data.Layers
{
    public class EWLayers : EW3D.Data.Parameters.Layers.IInputLayers, DALSARIO.MiTS.Common.Data.Parameters.IInputLayers
    {
        /// <summary>
        /// Reads each listed layer from source once. A layer added to the earthworks interface
        /// needs both a property here and a line in this constructor.
        /// </summary>
        public EWLayers(EW3D.Data.Parameters.Layers.InputLayers source, DALSARIO.MiTS.Common.Data.Parameters.CommonLayers common)
        {
            CommonLayers = common;
            AreaElement = new ModuleLayer(source.AreaElement, "E");
            Boundary = new ModuleLayer(source.Boundary, "E");
            ContourText = new ModuleLayer(source.ContourText, "E");
            CutSection = new ModuleLayer(source.CutSection, "E");
            CutSectionMasterString = new ModuleLayer(source.CutSectionMasterString, "E");
            EndArea = new ModuleLayer(source.EndArea, "E");

            FixHeight = new ModuleLayer(source.FixHeight, "E");
            FixHeightFill = new ModuleLayer(source.FixHeightFill, "E");

            Grid = new ModuleLayer(source.Grid, "E");
            MajorContour = new ModuleLayer(source.MajorContour, "E");
            MinorContour = new ModuleLayer(source.MinorContour, "E");

            IntermediatePlatform = new ModuleLayer(source.IntermediatePlatform, "E");
            EffectivePlatform = new ModuleLayer(source.EffectivePlatform, "E");
            Platform = new ModuleLayer(source.Platform, "E");
            PlatformFill = new ModuleLayer(source.PlatformFill, "E");
            PondPlatform = new ModuleLayer(source.PondPlatform, "E");

            StringLine = new ModuleLayer(source.StringLine, "E");
            SurveyorPoint = new ModuleLayer(source.SurveyorPoint, "E");
            GPS = new ModuleLayer(source.GPS, "E");
            BoreHole = new ModuleLayer(source.BoreHole, "E");
        }

        public CommonLayers CommonLayers { get; }

        /// <summary>
        /// Defers to the earthworks extension method called by class name, since an unqualified
        /// this.GetAllLayers() would resolve to this method itself.
        /// </summary>
        public IEnumerable<ILayer> GetAllLayers() => EW3D.Data.Parameters.Layers.IInputLayersExt.GetAllLayers(this);

        public ILayer AreaElement { get; }
        public ILayer Boundary { get; }
        public ILayer ContourText { get; }
        public ILayer CutSection { get; }
        public ILayer CutSectionMasterString { get; }
        public ILayer EndArea { get; }

        public ILayer FixHeight { get; }
        public ILayer FixHeightFill { get; }

        public ILayer PondPlatform { get; }

        public ILayer Grid { get; }
        public ILayer MajorContour { get; }
        public ILayer MinorContour { get; }

        public ILayer IntermediatePlatform { get; }
        public ILayer EffectivePlatform { get; }
        public ILayer Platform { get; }
        public ILayer PlatformFill { get; }

        public ILayer Selection => CommonLayers.Selection;

        public ILayer StringLine { get; }
        public ILayer SurveyorPoint { get; }
        public ILayer GPS { get; }
        public ILayer BoreHole { get; }
    }
}
